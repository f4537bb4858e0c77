/*
 * Handles one purchasable map room, which moves from Hide to Preview to Bought. Init sets its grid
 * rectangle and floor size and rolls a price. The 3D button's click calls Buy, which charges the
 * price unless free, switches the floor to its bought look and asks the map generator to preview
 * neighbouring hidden rooms.
 */
using System;
using Beans;
using UI;
using UnityEngine;

public class RoomGenerator : MonoBehaviour
{
    public enum RoomState
    {
        Hide,
        Preview,
        Bought
    }

    public int price;
    public RectInt area;
    public int id;
    public Vector2Int size;

    public Office.FloorGenerator floorGenerator;
    public GameObject buyUI;
    public TMPro.TextMeshPro priceText;

    public AnimationCurve priceRange;

    public Button3D button3D;

    public RoomState currentState;

    private void Awake()
    {
        button3D.onClicked += OnBuyButtonClicked;
    }

    private void OnDestroy()
    {
        button3D.onClicked -= OnBuyButtonClicked;
    }

    public void Init(int rid, int x, int y, int w, int h)
    {
        id = rid;
        area = new RectInt(x, y, w, h);
        size = new Vector2Int(w, h);
        floorGenerator.size = size;
        floorGenerator.floorIndex = 1;
        // Price scales with area: the curve is sampled at a random point in [0,1], so a 3×4 room
        // with a sample of 150 costs 1800, truncated to an int.
        price = (int)(w * h * priceRange.Evaluate(UnityEngine.Random.Range(0, 1f)));
        priceText.text = $"<sprite=0>{price}";
    }

    public void Preview()
    {
        currentState = RoomState.Preview;
        floorGenerator.gameObject.SetActive(true);
        floorGenerator.ToPreview();
        buyUI.gameObject.SetActive(true);
    }


    public void Buy(bool free = false)
    {
        if (!free && GameManager.singleton.currentMoney < price)
        {
            Toast.instance.Show("<sprite=0>金币不足", 3f);
            return;
        }

        if (!free) GameManager.singleton.currentMoney -= price;

        Preview();
        currentState = RoomState.Bought;
        buyUI.gameObject.SetActive(false);
        floorGenerator.ToBought();
        RougeMapGenerator.singleton.UnlockAdjacentPreview(this);
    }

    public void OnBuyButtonClicked()
    {
        Buy();
    }
}

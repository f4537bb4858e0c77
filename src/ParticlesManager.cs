/*
 * Plays one placement particle effect at each newly placed grid item, just above its center, with
 * the emitter shape scaled to the item's width and height.
 */
using UnityEngine;

public class ParticlesManager : SingletonBehaviour<ParticlesManager>
{
    public ParticleSystem placeParticle;
    private ParticleSystem.ShapeModule _shapeModule;

    public void Start()
    {
        _shapeModule = placeParticle.shape;
        ItemPlaceManager.singleton.onItemPlaced += OnItemPlaced;
    }

    private void OnItemPlaced(GridItem gridItem)
    {
        placeParticle.transform.position = gridItem.geoCenter + Vector3.up * 0.1f;
        _shapeModule.scale = new Vector3(gridItem.width, gridItem.height, 0.01f);
        placeParticle.Play();
    }
}

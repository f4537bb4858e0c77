/*
 * A list card for one phone that is either in development or on sale. On each late day tick it
 * updates the task view or the sell view, depending on its state. Init with a task shows the task
 * view. Init with a selling product goes straight to selling. StartSelling switches the state,
 * hides and clears the task view and shows the sell view, and FinishSelling destroys the card.
 */
using UnityEngine;

namespace UI
{
    public class PhoneUIItem : MonoBehaviour
    {
        public PhoneMeshGenerator phoneMeshGenerator;
        public SellUIItem sellUIItem;
        public TaskUIItem taskUIItem;
        public PhoneData phoneData;
        public enum PhoneState
        {
            Developing,
            Selling,
        }

        /// <summary>
        /// The default value is Developing, so Init with a task does not need to set it.
        /// </summary>
        private PhoneState _phoneState;
        
        public PhoneState phoneState => _phoneState;

        void Start()
        {
            // The late day event is used for updates.
            GameManager.singleton.onDayPassedLate += OnDayPassed;
        }

        void OnDestroy()
        {
            GameManager.singleton.onDayPassedLate -= OnDayPassed;
        }

        void OnDayPassed()
        {
            switch (_phoneState)
            {
                case PhoneState.Developing:
                    taskUIItem.UpdateProgress();
                    break;
                case PhoneState.Selling:
                    sellUIItem.UpdateSellInfo();
                    break;
            }
        }

        public void Init(TaskData taskData)
        {
            taskUIItem.gameObject.SetActive(true);
            taskUIItem.Init(taskData);
            phoneData = taskData.phoneData;
            phoneMeshGenerator.Init(phoneData);
        }

        public void Init(SellingProduct sellingProduct)
        {
            phoneData = sellingProduct.phoneData;
            phoneMeshGenerator.Init(phoneData);
            StartSelling(sellingProduct);
        }

        public void StartSelling(SellingProduct sellingProduct)
        {
            _phoneState = PhoneState.Selling;
            taskUIItem.gameObject.SetActive(false);
            // The task view's task is cleared, so it no longer refers to the finished development.
            taskUIItem.task = null;
            sellUIItem.gameObject.SetActive(true);
            sellUIItem.Init(sellingProduct);
        }

        public void FinishSelling()
        {
            Destroy(gameObject);
        }
    }
}

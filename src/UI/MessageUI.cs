/*
 * Queues messages and shows at most one per physics step in the next free slot of the container.
 * The container's child count limits how many are shown at once, and the rest wait in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class MessageUI : SingletonBehaviour<MessageUI>
    {
        public Transform messageItemUIContainer;

        private Queue<KeyValuePair<string, float>> _messageQueue = new();

        /// <summary>
        /// Number of slots in use, which are the first children; MessageItemUI.Hide lowers it.
        /// </summary>
        private int _showingCnt;


        public void ShowMessage(string msg, float duration = 15f)
        {
            _messageQueue.Enqueue(new KeyValuePair<string, float>(msg, duration));
        }

        private void FixedUpdate()
        {
            if (_messageQueue.Count > 0 && _showingCnt < messageItemUIContainer.childCount)
            {
                var item = _messageQueue.Dequeue();
                // With 3 children and 2 already showing, the message goes to child index 2.
                messageItemUIContainer.GetChild(_showingCnt).GetComponent<MessageItemUI>().Show(item.Key, item.Value);
                _showingCnt++;
            }
        }

        public void HideItem()
        {
            _showingCnt--;
        }
    }
}

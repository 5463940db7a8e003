/*
 * Pairs an item id with a quantity, used as one entry in a reward list.
 */
using UnityEngine;
using Network.Messages;

namespace OperationActivity
{
    public class Item
    {
        public int itemId;
        public int itemNum;

        public Item(int _id, int _num)
        {
            itemId = _id;
            itemNum = _num;
        }
    }
}

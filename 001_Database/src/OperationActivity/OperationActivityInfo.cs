/*
 * Bundles a network Business record with its reward items; FristRechargePanel draws itemList[0] as
 * the featured reward and the rest as the list.
 */
using System.Collections.Generic;

using UnityEngine;

using Network.Messages;

namespace OperationActivity
{
    public class OperationActivityInfo
    {
        public Network.Messages.Business business;
        public List<Item> itemList;
        public bool isValid = true;

        public OperationActivityInfo(Network.Messages.Business _business, List<Item> _itemList)
        {
            business = _business;
            itemList = _itemList;
        }
    }
}

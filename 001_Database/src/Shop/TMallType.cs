/*
 * Mall categories with fixed values: Push is 6, Growth is 7.
 */
using UnityEngine;
using UI;
using Network;
using Network.Messages;

namespace Shop
{
    public enum TMallType
    {
        Push = 6, //推荐商品
        Growth = 7, //成长基金
    }
}

/*
 * Exchange readiness: lacking material, lacking money, or everything sufficient.
 */
using System.Runtime.InteropServices.ComTypes;
using UnityEngine;

enum ExchangeState
{
    Undefine = 0,
    MaterialNotEnough = 1,
    MoneyNotEnough = 2,
    AllEnough = 3,
}

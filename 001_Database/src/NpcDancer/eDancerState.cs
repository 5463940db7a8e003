/*
 * Names a dancer's states: undefined, then beginning and doing a dance or a rest.
 */
namespace NpcDancer
{
    enum eDancerState
    {
        Undefine,
        BeginDance,
        Dancing,
        BeginRest,
        Rest,
    }
}

/*
 * Init stores a ride role record, its ride config and an NPC in fields and sets isCount to true;
 * the per-frame Update has an empty body.
 */
using UnityEngine;
using Network.Messages;
using PelnoTra;
using Locale;
using Guild;



public class GuildFacilitiesCountDown : MonoBehaviour
{

    Database.Cfgride cfgRide;
    RideRoleInfo rr;
    Npc setNpc;
    bool isCount = false;


    public void Init(RideRoleInfo r, Database.Cfgride cfg, Npc npc)
    {
        cfgRide = cfg;
        rr = r;
        setNpc = npc;
        isCount = true;
    }

    void Update()
    {
    }
}

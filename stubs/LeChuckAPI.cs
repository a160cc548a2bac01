// Stand-in for the game portal's API: nothing goes over a network. Stats are kept as totals in memory
// and the interlevel ad calls back with its events, ending in "endOk"; its URL is not fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LeChuckAPI
{
    public class LeChuck
    {
        public Api.PortalApi api = new Api.PortalApi();
    }
}

namespace LeChuckAPI.Api
{
    public class StatPut
    {
        public string stat;
        public int total;
    }

    public class InterlevelAd
    {
        public string adEvent;
    }

    public class PortalApi
    {
        public Dictionary<string, int> stats = new Dictionary<string, int>();

        public void putStat(Action<StatPut> callback, string stat, int value)
        {
            stats.TryGetValue(stat, out int total);
            stats[stat] = total + value;
            Debug.Log("Portal: stat " + stat + " = " + stats[stat]);
            callback(new StatPut { stat = stat, total = stats[stat] });
        }

        public void showInterlevelAd(Action<InterlevelAd> callback, string url)
        {
            Debug.Log("Portal: interlevel ad " + url);
            foreach (var adEvent in new[] { "start", "endOk" })
                callback(new InterlevelAd { adEvent = adEvent });
        }
    }
}

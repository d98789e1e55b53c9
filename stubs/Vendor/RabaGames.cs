// Stand-in for RabaGames' in-app review plugin: this machine has no store review UI, so the request is logged and answers false.
using UnityEngine;

namespace RabaGames
{
    public static class RateInsideAppiOS
    {
        public static bool DisplayReviewDialog()
        {
            EngineLoop.Log("[review] review dialog requested: no store review UI here");
            return false;
        }
    }
}

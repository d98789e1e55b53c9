// Stand-in for the EasyTouch asset (HedgehogTeam.EasyTouch): only the types the game's own Finger and ECamera build on.
namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
    }

    public class EasyTouch
    {
        /// <summary>Only named by Finger's fields; no gesture reaches this machine.</summary>
        public enum GestureType { }

        /// <summary>Only named by Finger's fields.</summary>
        public enum SwipeDirection { }
    }
}

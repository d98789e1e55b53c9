// Stand-in for the EasyTouch asset (HedgehogTeam.EasyTouch): only the types the game's own Finger and ECamera build on.
namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
    }

    public class EasyTouch
    {
        public enum GestureType { None, Tap, Drag, Swipe }

        public enum SwipeDirection { None, Left, Right, Up, Down }
    }
}

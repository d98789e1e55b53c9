/// <summary>
/// The boost trials PopupTrial offers; the member names are part of pref keys ("free_DOG", ...).
/// </summary>
public class BtBoostTrial
{
    public enum BOOST_TYPE
    {
        STARTER, DOG, TAP_DAMAGE
    }
}

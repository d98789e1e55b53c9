/// <summary>Build variant flag; 2 delays chest clicks by 0.5 s (PopupOpenChest).</summary>
public static class FirstSplash
{
    public static int version = 1;
}

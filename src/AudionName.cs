 
//声音常量名字
public static class AudionName
{
    /// <summary>
    /// Each key is a const, so the compiler copies its value into every place that uses it; a
    /// changed value only reaches code that is rebuilt.
    /// </summary>
    public const string loadSound = "Sound_Load";
    public const string buttonSound = "Sound_Bt";
    public const string tipSound = "Sound_Tip";
    public const string pageSound = "Sound_Page";
    public const string shopSound = "Sound_Shop";
    public const string setSound = "Sound_Set";
    public const string coinSound = "Sound_Coin";
    public const string pageBtSound = "Sound_BtPage";
    public const string roomBgSound= "Sound_RoomBg";
    public const string battleBgSound = "Sound_Battle";
    public const string riferShootSound = "Sound_RiferShoot";
    public const string sniperShootSound = "Sound_SniperShoot";
    public const string walkSound= "Sound_Walk";
    public const string runSound = "Sound_Run";
    public const string reloadSound = "Sound_Reload";
    /// <summary>
    /// Member name and value differ here, as with pageBtSound holding Sound_BtPage, so use the
    /// member rather than typing the string by hand.
    /// </summary>
    public const string slicenceShoot = "Sound_SlicenShoot";
    public const string aimSound = "Sound_Aim";
    public const string impactSound = "Sound_Impact";
    public const string bindWepenSound = "Sound_BindWepen";
    public const string failResultSound = "Sound_Fail";
    public const string monsterRun = "Sound_MonsterRun";
    public const string sawSound = "Sound_Saw";
    public const string nifeSound = "Sound_Nife";
    public const string ramSound = "Sound_Ram";
    public const string missleSound = "Sound_Missile";
    public const string exposleSound = "Sound_Explose";

}

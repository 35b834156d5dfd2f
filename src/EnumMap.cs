/// <summary>
/// Converts game enums to the text keys used in settings data and back, using exact, case-sensitive
/// comparisons or switches. Every method throws a plain exception naming the value when no mapping
/// exists, so callers must expect unknown keys from data to throw. Reward, details, track and
/// engine property kinds convert both ways; screen, purchase, currency and animation kinds only
/// become text.
/// </summary>
public class EnumMap
{
    /// <summary>
    /// Overloads by argument type: text to reward kind here, reward kind to text below, with
    /// identical spellings.
    /// </summary>
    public static GlobalSettingsData.RewardType RewardType(string val)
    {
        if ( val == "Coins" )
            return GlobalSettingsData.RewardType.Coins;
        if ( val == "Premium" )
            return GlobalSettingsData.RewardType.Premium;
        if(val == "Energy")
            return GlobalSettingsData.RewardType.Energy;
        throw new System.Exception("EnumMap: unknown value " + val);
    }

    /// <summary>
    /// Any value outside the three cases, such as an integer cast to the enum, falls through to the
    /// throw.
    /// </summary>
    public static string RewardType(GlobalSettingsData.RewardType val)
    {
        switch ( val )            
        {
            case GlobalSettingsData.RewardType.Coins: 
                return "Coins";
            case GlobalSettingsData.RewardType.Premium: 
                return "Premium";
            case GlobalSettingsData.RewardType.Energy: 
                return "Energy";
        }
  	    throw new System.Exception("EnumMap: unknown value " + val.ToString());
    }

    /// <summary>
    /// Expects lower-case keys, so "Low" or "HIGH" throws.
    /// </summary>
    public static GlobalSettingsData.DetailsType DetailsType(string val)
    {
        if ( val == "low" )
            return GlobalSettingsData.DetailsType.Low;
        if ( val == "high" )
            return GlobalSettingsData.DetailsType.High;
        throw new System.Exception("EnumMap: unknow value: "+val);
    }
	
	/// <summary>
	/// Both "ice" and "winter" read as Ice, so converting back always gives "ice";
	/// "map_under_construction" reads as UnderConstruction.
	/// </summary>
	public static TrackType MapTrackType(string val)
    {
		if ( val == "desert" )
            return TrackType.Desert;
        if ( val == "jungle" )
            return TrackType.Jungle;
		if ( val == "ice" || val == "winter")
            return TrackType.Ice;
		if (val == "map_under_construction")
			return TrackType.UnderConstruction;
		
        throw new System.Exception("EnumMap: unknow value: "+val);
    }
	
	/// <summary>
	/// UnderConstruction has no text form in this direction and reaches the throw, unlike in the
	/// text-to-track mapping above.
	/// </summary>
	public static string MapTrackType(TrackType val)
	{
		if (val == TrackType.Desert)
			return "desert";
        if ( val == TrackType.Jungle )
            return "jungle";
        if ( val == TrackType.Ice )
            return "ice";

        throw new System.Exception("EnumMap: unknow value: "+val.ToString());
    }
	

    public static string DetailsType(GlobalSettingsData.DetailsType val)
    {
		
        switch ( val )            
        {
            case GlobalSettingsData.DetailsType.Low: 
                return "low";
            case GlobalSettingsData.DetailsType.High: 
                return "high";
        }
        throw new System.Exception("EnumMap: unknow value: "+val.ToString());
    }

    public static string ScreenTypeMap( ScreenType enumVal)
    {
        	switch (enumVal)            
		    {
			    // Undefined maps to an empty string instead of throwing; every other listed screen
			    // maps to its member name.
			    case ScreenType.Undefined:		return string.Empty;
			    case ScreenType.SplashScreen: 	return "SplashScreen";
			    case ScreenType.Desktop: 		return "Desktop";
			    case ScreenType.MainMenu: 		return "MainMenu";
			    case ScreenType.Map: 			return "Map";
			    case ScreenType.Race: 			return "Race";
			    case ScreenType.Shop: 			return "Shop";
			    case ScreenType.Upgrade: 		return "Upgrade";
			    case ScreenType.Customize: 		return "Customize";
			    case ScreenType.MyPets:			return "MyPets";
		    }
		    throw new System.Exception("EnumMap: unknow value: "+enumVal.ToString());
    }
    

    /// <summary>
    /// Only the five listed kinds have names; any other value throws.
    /// </summary>
    public static string PurchaseTypeMap( PurchaseType enumVal)
    {
	        switch( enumVal )
		    {
			    case PurchaseType.Fuel: 				return "Fuel";
			    case PurchaseType.Animal: 				return "Animal";
			    case PurchaseType.DeliveryAnimal:		return "DeliveryAnimal";
			    case PurchaseType.Upgrade:				return "Upgrade";
			    case PurchaseType.DeliveryUpgrade:		return "DeliveryUpgrade";
		    }
		    throw new System.Exception("EnumMap: unknow value: "+enumVal.ToString());
    }

    /// <summary>
    /// Only Money and Premium have names; any other value throws.
    /// </summary>
    public static string CurrencyTypeMap( CurrencyType enumVal)
    {
	        switch( enumVal )
		    {
			    case CurrencyType.Money: 				return "Money";
			    case CurrencyType.Premium: 				return "Premium";
		    }
		    throw new System.Exception("EnumMap: unknow value: "+enumVal.ToString());
    }

    /// <summary>
    /// Keys are snake_case and differ from the enum names; the string overload below must stay in
    /// step with this table.
    /// </summary>
    public static string EnginePropertyMap( EnginePropertyType enumVal)
    {
	        switch( enumVal )
		    {
			    case EnginePropertyType.Acc:			return "acc_param";
			    case EnginePropertyType.Speed:			return "speed_param";
			    case EnginePropertyType.StartSpeed:		return "start_speed";
			    case EnginePropertyType.Gearbox:		return "gearbox";
                case EnginePropertyType.BoostTime:      return "boost_time";    
                case EnginePropertyType.BoostAccBonus:  return "boost_acc_bonus"; 
                case EnginePropertyType.BoostSpeedBonus: return "boost_speed_bonus";
		    }
		    throw new System.Exception("EnumMap: unknow value: "+enumVal.ToString());
    }
    /// <summary>
    /// Reverse of the table above; a kind added there but not here would convert to text and then
    /// throw when read back.
    /// </summary>
    public static EnginePropertyType EnginePropertyMap( string val)
    {
        if ( val == "acc_param" )
            return EnginePropertyType.Acc;
        if ( val == "speed_param" )
            return EnginePropertyType.Speed;
        if ( val == "start_speed" )
            return EnginePropertyType.StartSpeed;
        if ( val == "gearbox" )
            return EnginePropertyType.Gearbox;
        if ( val == "boost_time" )
            return EnginePropertyType.BoostTime;
        if ( val == "boost_acc_bonus" )
            return EnginePropertyType.BoostAccBonus;
        if ( val == "boost_speed_bonus" )
            return EnginePropertyType.BoostSpeedBonus;
	    throw new System.Exception("EnumMap, no such value: "+ val);
    }

    /// <summary>
    /// Text equals the member name for every listed animation; there is no reverse mapping.
    /// </summary>
    public static string AnimalAnimationType( AnimalViewLite.AnimalAnimationType enumVal)
    {
	        switch (enumVal)
		    {
			    case AnimalViewLite.AnimalAnimationType.Happy: 				return "Happy";
			    case AnimalViewLite.AnimalAnimationType.Idle: 				return "Idle";
			    case AnimalViewLite.AnimalAnimationType.IdleSpecial1: 		return "IdleSpecial1";
			    case AnimalViewLite.AnimalAnimationType.Run: 				return "Run";
			    case AnimalViewLite.AnimalAnimationType.RunSuperFast: 		return "RunSuperFast";
			    case AnimalViewLite.AnimalAnimationType.Sad: 				return "Sad";
			    case AnimalViewLite.AnimalAnimationType.Selected: 			return "Selected";
			    case AnimalViewLite.AnimalAnimationType.StartFast: 			return "StartFast";
			    case AnimalViewLite.AnimalAnimationType.StartSlow: 			return "StartSlow";

	        }
		    throw new System.Exception("EnumMap, no such value: "+enumVal.ToString());
    }

}

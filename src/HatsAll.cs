/// <summary>
/// Concrete headwear collectibles with empty constructors; the rarity marker interface each
/// implements decides its love gain in Wearable.GetLoveGain.
/// </summary>
public class BuildingHelmet : Hat, CollectibleCommon {
    public BuildingHelmet() {
    }
}

public class BunnyEars : Hat, CollectibleUnique {
    public BunnyEars() {
    }
}

public class CheckedCap : Hat, CollectibleCommon
{
	public CheckedCap() {
	}
}


public class Cowboy : Hat, CollectibleRare {
    public Cowboy() {
    }
}

public class Cylinder : Hat, CollectibleCommon {
    public Cylinder() {
    }
}

public class DarthVaderMask : Hat, CollectibleUnique
{
    public DarthVaderMask() {
    }
}

public class FedoraHat : Hat, CollectibleCommon
{
    public FedoraHat() {
    }
}

public class Fez : Hat, CollectibleRare {
    public Fez() {
    }
}

public class HockeyHelmet : Hat, CollectibleUnique {
    public HockeyHelmet() {
    }
}

public class HotDogCap : Hat, CollectibleRare {
    public HotDogCap() {
    }
}

public class LumberjackCap : Hat, CollectibleRare {
    public LumberjackCap() {
    }
}

public class MafiosoHat : Hat, CollectibleRare {
    public MafiosoHat() {
    }
}

public class NYCap : Hat, CollectibleCommon {
    public NYCap() {
    }
}



public class PirateHat : Hat, CollectibleRare {
    public PirateHat() {
    }
}


public class PolishFanHat : Hat, CollectibleRare {
    public PolishFanHat() {
    }
}


public class PotCap : Hat, CollectibleRare {
    public PotCap() {
    }
}


public class PropellerCap : Hat, CollectibleUnique {
    public PropellerCap() {
    }
}

public class SantaCap : Hat, CollectibleRare {
    public SantaCap() {
    }
}

/// <summary>
/// SharkMask derives from Glasses, not Hat, so GetKind reports the Glasses kind and it takes the
/// glasses description and role texts.
/// </summary>
public class SharkMask : Glasses, CollectibleUnique
{
	public SharkMask () {
	}
}

public class SombreroHat : Hat, CollectibleUnique {
    public SombreroHat() {
    }
}


public class WinterPinkCap : Hat, CollectibleCommon {
    public WinterPinkCap() {
    }
}

public class WitchHat : Hat, CollectibleRare {
    public WitchHat() {
    }
}
/// <summary>
/// HotWaterCap implements no rarity interface, so GetLoveGain falls through to 0 for it.
/// </summary>
public class HotWaterCap : Hat
{
	
}
/// <summary>
/// Thermometer is a Glasses kind with no rarity interface, so its love gain is 0.
/// </summary>
public class Thermometer : Glasses
{
	
}

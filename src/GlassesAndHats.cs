/// <summary>
/// Concrete glasses-kind collectibles with empty constructors; each one's only addition is a rarity
/// marker interface (common, rare or unique), which Wearable.GetLoveGain checks to pick the love
/// parameter.
/// </summary>
public class BeachGlasses : Glasses, CollectibleCommon {
    public BeachGlasses() {
    }
}

public class BeachGlassesDark : Glasses, CollectibleCommon {
    public BeachGlassesDark() {
    }
}

public class DealWithItGlasses : Glasses, CollectibleRare {
    public DealWithItGlasses() {
    }
}

/// <summary>
/// Unique items such as this one get the unique love parameter from GetLoveGain.
/// </summary>
public class EyePatch : Glasses, CollectibleUnique {
    public EyePatch() {
    }
}


public class HipsterGlasses : Glasses, CollectibleRare {
    public HipsterGlasses() {
    }
}

public class LennonGlasses : Glasses, CollectibleRare {
    public LennonGlasses() {
    }
}

public class MustacheGlasses : Glasses, CollectibleUnique {
    public MustacheGlasses() {
    }
}

public class PartyGlasses : Glasses, CollectibleRare {
    public PartyGlasses() {
    }
}

public class PilotGlasses : Glasses, CollectibleCommon {
    public PilotGlasses() {
    }
}

public class PinkGlasses : Glasses, CollectibleCommon {
    public PinkGlasses() {
    }
}


/// <summary>
/// Beards, masks and goggles also derive from Glasses, so they report the Glasses kind and use the
/// glasses description and role texts.
/// </summary>
public class SantaBeard : Glasses, CollectibleRare {
    public SantaBeard() {
    }
}

public class ScreamMask : Glasses, CollectibleUnique {
    public ScreamMask() {
    }
}

public class SteampunkGoggles : Glasses, CollectibleUnique {
	public SteampunkGoggles () {
	}
}

public class VRGlasses : Glasses, CollectibleUnique {
	public VRGlasses () {
	}
}


public class ZorroMask : Glasses, CollectibleRare {
    public ZorroMask() {
    }
}

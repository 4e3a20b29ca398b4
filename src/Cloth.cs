/*
 * Abstract wearable base that reports the Cloth kind constant from GetKind.
 */
using SmartLocalization;

public abstract class Cloth : Wearable
{
    public static readonly string KIND = "Cloth";

    protected Cloth() {
    }

    override public string GetKind() {
        return Cloth.KIND;
    }
 }

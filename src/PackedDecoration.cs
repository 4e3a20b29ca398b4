using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A decoration given as a packed product (from chests, offers or the gift tree). Packed units are
/// kept in the storage under the decoration's own type until the player places them.
/// </summary>
public class PackedDecoration : Product
{
    private Type _type;

    public PackedDecoration()
    {
    }

    public PackedDecoration(Type type)
    {
        _type = type;
    }

    /// <summary>
    /// The decoration type inside the pack.
    /// </summary>
    public Type type
    {
        get { return _type; }
        set { _type = value; }
    }

    public override Transform GetAnimationTarget()
    {
        return null;
    }

    public override bool Collect(int amount)
    {
        return Storage.Add(_type, amount);
    }

    public override bool CanCollect(int amount)
    {
        return Storage.CanAdd(_type, amount);
    }

    public override bool Spend(int amount)
    {
        return Storage.Remove(_type, amount);
    }

    public override int GetStorageCount()
    {
        return Storage.GetCount(_type);
    }

    public override int GetMinLevel()
    {
        return Shop.GetMinLevel(_type);
    }

    public override int GetExpPoints()
    {
        return 0;
    }

    public override string GetName()
    {
        return Utils.GetTypeName(_type);
    }

    public override string GetDescription()
    {
        return Utils.GetTypeDescription(_type);
    }

    public override void DisplaySprite(Image image)
    {
        UIController.DisplaySprite(_type, image);
    }

    public override bool Equals(object obj)
    {
        PackedDecoration other = obj as PackedDecoration;
        return other != null && other._type == _type;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() ^ (_type == null ? 0 : _type.GetHashCode());
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Stands for any product of an abstract type, for example a recipe ingredient "any FarmTool".
/// Counts and spending go over every concrete product of that type in the Products sheet.
/// </summary>
public class AbstractProduct : Product
{
    private Type _type;

    public AbstractProduct()
    {
    }

    public AbstractProduct(Type type)
    {
        _type = type;
    }

    public Type type
    {
        get { return _type; }
    }

    /// <summary>
    /// The concrete product types that this product stands for, in sheet order.
    /// </summary>
    public List<Type> GetConcreteTypes()
    {
        return GetProductsOfType(_type).Where(t => !t.IsAbstract).ToList();
    }

    public override Transform GetAnimationTarget()
    {
        return null;
    }

    public override int GetStorageCount()
    {
        return GetConcreteTypes().Sum(t => Storage.GetCount(t));
    }

    /// <summary>
    /// Spends from the concrete products in sheet order until the amount is reached. Nothing is
    /// spent when the total stock is too small.
    /// </summary>
    public override bool Spend(int amount)
    {
        if (GetStorageCount() < amount)
        {
            return false;
        }
        foreach (Type t in GetConcreteTypes())
        {
            int take = Math.Min(amount, Storage.GetCount(t));
            if (take > 0 && Storage.Remove(t, take))
            {
                amount -= take;
            }
            if (amount == 0)
            {
                break;
            }
        }
        return amount == 0;
    }

    /// <summary>
    /// Collected units go to one concrete product drawn at random.
    /// </summary>
    public override bool Collect(int amount)
    {
        return Storage.Add(Utils.Random(GetConcreteTypes()), amount);
    }

    public override bool CanCollect(int amount)
    {
        return GetConcreteTypes().Any(t => Storage.CanAdd(t, amount));
    }

    public override int GetMinLevel()
    {
        List<Type> types = GetConcreteTypes();
        return types.Count == 0 ? 0 : types.Min(t => GetMinLevel(t));
    }

    public override int GetExpPoints()
    {
        return 0;
    }

    public override string GetName()
    {
        return GetName(_type);
    }

    public override string GetDescription()
    {
        return ("Product." + _type.Name + ".Description").Localize();
    }

    public override bool Equals(object obj)
    {
        AbstractProduct other = obj as AbstractProduct;
        return other != null && other._type == _type;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() ^ (_type == null ? 0 : _type.GetHashCode());
    }
}

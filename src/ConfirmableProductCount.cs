/*
 * A product count that, after a successful spend, is handed to the product bank to be held until
 * Confirm is called. The Type constructor builds the product with Activator.CreateInstance, so the
 * type needs a public parameterless constructor.
 */
using System;
using UnityEngine;

public class ConfirmableProductCount : ProductCount
{
    public ConfirmableProductCount(Type t, int count) : this(Activator.CreateInstance(t) as Product, count)
    { }

    public ConfirmableProductCount(Product p, int count) : base(p, count)
    {}

    public override bool Spend()
    {
        var spent = base.Spend();
        if (spent)
        {
            // Only a successful spend is registered with the bank, so confirming a failed spend
            // has nothing registered for it.
            GameController.productBank.KeepUntilConfirm(this);
        }

        return spent;
    }

    public void Confirm()
    {
        GameController.productBank.Confirm(this);
    }
}

/*
 * Holds a main category type and an optional list of subcategory types. SetSubcategories returns
 * the same instance, so it can be chained after the constructor.
 */
using System;
using System.Collections.Generic;

public class ShopCategory
{
    private Type _mainCategory;
    private List<Type> _subcategories;

    public ShopCategory(Type main)
    {
        _mainCategory = main;
    }

    public ShopCategory SetSubcategories(List<Type> subcategories)
    {
        _subcategories = subcategories;

        return this;
    }

    public Type mainCategory
    {
        get { return _mainCategory; }
    }

    public List<Type> subcategories
    {
        // Null until SetSubcategories is called. The list is stored by reference, so later changes
        // by the caller show through here.
        get { return _subcategories; }
    }
}

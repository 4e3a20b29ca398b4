using System.Collections.Generic;

public interface StoreClient
{

    void InitializePurchasing(IEnumerable<string> iapIds);

    /// <summary>
    /// Check this before calling BuyProductID, since purchasing must be initialized first.
    /// </summary>
    bool IsControllerInitialized();

    void BuyProductID(string id);

}

/*
 * Holds the player's coins and gems and a catalog of purchasable items keyed by id, and connects
 * that catalog to the in-app purchase manager. Awake creates the IAP manager, sale manager and
 * profiler. InitRemoteProperties rebuilds the catalog from parameters as six gem packs plus either
 * profiled special offers or plain promotions. Initialize requests the catalog's IAP ids, and once
 * the store reports back, UpdatePrices copies store prices onto items and feeds the largest gem
 * pack price to the profiler. Purchase records a single pending item, and OnPurchaseSuccess grants
 * it only after saved state has been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

public partial class StoreInventory : LazyMonoBehaviour, SerializableObject, IAPManager.Listener, IStoreListener
{
    public enum INTERNAL_PROMO_TYPE
    {
        TOOLS,
        COINS
    }

    /// <summary>
    /// Payload sent with the IAP_PURCHASED event after a successful store purchase.
    /// </summary>
    public class PurchaseInformation
    {
        public VirtualItem item;
        public float price;
        public string currency;
        public string receipt;
    }

    /// <summary>
    /// A pack paid for with in-game currency (its price ProductCount) rather than real money.
    /// </summary>
    public class InternalPromo
    {
        public INTERNAL_PROMO_TYPE packType;
        public string description;
        string nameLocKey;
        int amount;
        public ProductCount price;

        public InternalPromo(INTERNAL_PROMO_TYPE packType, int amount, string nameLocKey, string description, ProductCount price)
        {
            this.packType = packType;
            this.description = description;
            this.nameLocKey = nameLocKey;
            this.amount = amount;
            this.price = price;
        }

        public string GetName()
        {
            return amount + " x " + Utils.GetLocalized(nameLocKey);
        }

        public string GetImageName()
        {
            switch (packType) {
                case INTERNAL_PROMO_TYPE.COINS:
                    // The default branch returns the same image as COINS.
                    return "cois_pack_3";
                case INTERNAL_PROMO_TYPE.TOOLS:
                    return "welcome_pack";
                default:
                    return "cois_pack_3";
            }
        }

        /// <summary>
        /// Returns true only when the current player is this player and price.Spend succeeds;
        /// otherwise nothing is granted.
        /// </summary>
        public bool BuyItem()
        {
            if (GameController.playerManager.IsCurrentPlayerMe()) {
                if (price.Spend()) {
                    MyGameAnalytics.LogDesign("PROMO_BUTTON", packType.ToString());
                    if (packType == INTERNAL_PROMO_TYPE.TOOLS) {
                        GiveTools();
                    } else if (packType == INTERNAL_PROMO_TYPE.COINS) {
                        GiveCoins();
                    }
                    return true;
                }
            } else {
                UIController.ShowToastMessage(Utils.GetLocalized("UI.GoBackToFarm"));
            }
            return false;
        }

        void GiveCoins()
        {
            // Matches the amount coinsPromo advertises, which uses the same parameter doubled.
            var coins = new ProductCount(typeof(Coins), Params.GetGeneralGameParam<int>("IAP_COINS_PACK2_AMOUNT") * 2);
            coins.CollectAndAnimate();
        }

        void GiveTools()
        {
            // Eight tool types at 2 each make the 16 that toolsPromo advertises.
            List<ProductCount> tools = new List<ProductCount>();
            tools.Add(new ProductCount(typeof(Hatchet), 2));
            tools.Add(new ProductCount(typeof(Saw), 2));
            tools.Add(new ProductCount(typeof(Dynamite), 2));
            tools.Add(new ProductCount(typeof(TNTBarrel), 2));
            tools.Add(new ProductCount(typeof(Bricks), 2));
            tools.Add(new ProductCount(typeof(Boards), 2));
            tools.Add(new ProductCount(typeof(Nail), 2));
            tools.Add(new ProductCount(typeof(Screw), 2));

            foreach (var tool in tools) {
                Storage.ForType(tool.product.GetType()).AwakeForceMode();
                tool.WithSpecialAnimation().CollectAndAnimate();
            }
        }
    }

    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check; it receives the IAP
    /// id on success and null on failure.
    /// </summary>
    public event Action<string> purchaseCallback = a => { };
    public int coins { get; set; }
    public int gems { get; set; }
    Dictionary<string, VirtualItem> _allProducts = new Dictionary<string, VirtualItem>();
    List<VirtualItem> _gemPacks = new List<VirtualItem>();
    bool _welcomePackPurchased;
    public bool welcomePackPurchased { get { return _welcomePackPurchased; } }
    public InternalPromo toolsPromo;
    public InternalPromo coinsPromo;

    public int clovers { get; set; }

    StoreClient _iapManager;

    PlayerProfiler _profiler;
    bool    _stateInitialized;
    bool _usingProfiledOffers;
    /// <summary>
    /// Only one purchase can be pending, and a second Purchase call replaces it.
    /// </summary>
    VirtualItem _pendingPurchase;

    IAPSaleManager _saleManager;

    protected override void Awake()
    {
        base.Awake();

        GameSerializer.RegisterController(this, true);

        _saleManager = Utils.GetOrAddComponent<IAPSaleManager>(gameObject);
        // The IAP manager is created before any catalog exists; InitRemoteProperties may replace
        // it.
        _iapManager = CreateIAPManager();

        _profiler = new PlayerProfiler();
    }

    StoreClient CreateIAPManager()
    {
        return new IAPManager(this);
    }

    protected override void InitRemoteProperties()
    {
        base.InitRemoteProperties();

        // Start amounts apply only when ReadState hasn't run yet, so saved balances are never
        // overwritten.
        if (!_stateInitialized) {
            coins = Params.GetGeneralGameParam<int>("START_AMOUNT_COINS");
            gems = Params.GetGeneralGameParam<int>("START_AMOUNT_GEMS");
        }

        // The catalog is rebuilt from scratch on every call, with gem packs added first.
        _allProducts.Clear();
        _gemPacks.Clear();

        InitDefaultGemPacks();

        var usingProfiledOffers = Params.GetGeneralGameParam<bool>("USING_IAP_PROFILING");
        // Switching between profiled offers and plain promotions replaces an already initialized
        // IAP manager with a new, uninitialized one.
        if (_usingProfiledOffers != usingProfiledOffers && _iapManager.IsControllerInitialized()) {
            _iapManager = CreateIAPManager();
        }
        _usingProfiledOffers = usingProfiledOffers;

        if (_usingProfiledOffers) {
            var specialOfferList = new List<VirtualItem>();
            var sheet = GameController.parameters.GetSheet("SpecialOffers");
            foreach (var entry in sheet.Values) {
                var item = FromParams((Dictionary<string, object>)entry);
                specialOfferList.Add(item);

                // Offers with a promo price get a second promo variant. Both variants go to the
                // profiler and the catalog, and a later entry with the same id overwrites an
                // earlier one.
                if (IAPDefinitions.promoPrices.ContainsKey(item.iapId)) {
                    specialOfferList.Add(item.MakePromo(IAPDefinitions.promoPrices[item.iapId]));
                }
            }
            _profiler.SetOffers(specialOfferList);

            specialOfferList.ForEach(item => _allProducts[item.id] = item);
        } else {
            var sheet = GameController.parameters.GetSheet("Promotions");
            foreach (var entry in sheet.Values) {
                var item = FromParams((Dictionary<string, object>)entry);
                _allProducts[item.id] = item;
            }
        }

        
        // Adds catalog entries under older pack names that copy the items and level of the first
        // current item whose id contains the name; welcome_pack maps to a tools_pack item. No
        // entry is added if nothing matches.
        foreach (var offerName in IAPDefinitions.oldSpecialPacks) {
            VirtualItem old;
            if (offerName == "welcome_pack") {
                old = _allProducts.Values.FirstOrDefault(vi => vi.id.Contains("tools_pack"));
            } else {
                old = _allProducts.Values.FirstOrDefault(vi => vi.id.Contains(offerName));
            }
            
            if (old != null) {
                _allProducts[offerName] = new VirtualItem(offerName, offerName, old.items, old.minLevel);
            }
        }

        // If the store is already initialized, prices are applied now; otherwise OnInitialized
        // applies them later.
        if (_iapManager.IsControllerInitialized()) {
            UpdatePrices();
        }

        toolsPromo = new InternalPromo(INTERNAL_PROMO_TYPE.TOOLS,
                                      16,
                                      "HintsPanel.ToolsInfo.Title",
                                      "-40%",
                                      new ProductCount(typeof(Gems), 45));

        coinsPromo = new InternalPromo(INTERNAL_PROMO_TYPE.COINS,
                                      Params.GetGeneralGameParam<int>("IAP_COINS_PACK2_AMOUNT") * 2,
                                      "Product.Coins",
                                      "-50%",
                                      new ProductCount(typeof(Gems), Params.GetGeneralGameParam<int>("IAP_COINS_PACK2_PRICE")));
    }

    System.Action _initializationCallback;
    /// <summary>
    /// Runs the callback immediately when the store is ready. Otherwise it stores the callback,
    /// replacing any earlier one, and asks the store for each distinct IAP id in the catalog.
    /// </summary>
    public void Initialize(System.Action callback)
    {
        if (_iapManager.IsControllerInitialized()) {
            callback();
            return;
        }

        _initializationCallback = callback;

        var ids = _allProducts.Values.Select(item => item.iapId).Distinct();
        _iapManager.InitializePurchasing(ids);
    }

    VirtualItem FromParams(Dictionary<string, object> entry)
    {
        // The id, IAP id, minimum farm level and items keys are required, while a duration entry
        // is optional and adds a start and end time.
        var id = (string)entry[Params.ID];
        var iapId = (string)entry[Params.IAP_ID];
        var minLevel = Utils.Cast<int>(entry[Params.MIN_FARM_LEVEL]);
        var items = (Dictionary<string, object>)entry[Params.ITEMS];
        if (entry.ContainsKey(Params.DURATION)) {
            DateTime startTime;
            DateTime endTime;
            ParseDuration(Utils.Cast<string>(entry[Params.DURATION]), out startTime, out endTime);
            return new VirtualItem(id, iapId, GetItemsFromData(items), minLevel, startTime, endTime);
        } else {
            return new VirtualItem(id, iapId, GetItemsFromData(items), minLevel);
        }
    }

    List<ProductCount> GetItemsFromData(Dictionary<string, object> data)
    {
        var items = new List<ProductCount>();
        foreach (KeyValuePair<string, object> keyValuePair in data) {
            // Keys are type names. Chest types are wrapped by chest type and decoration types are
            // packed, while any other type is used as it is.
            var type = Type.GetType(keyValuePair.Key);
            var count = Utils.Cast<int>(keyValuePair.Value);
            if (typeof(TreasureChest).IsAssignableFrom(type)) {
                items.Add(new ProductCount(TreasureChestProduct.FromChestType(type), count));
            } else if (typeof(Decoration).IsAssignableFrom(type)) {
                items.Add(new ProductCount(new PackedDecoration(type), count));
            } else {
                items.Add(new ProductCount(Type.GetType(keyValuePair.Key), count));
            }
        }
        return items;
    }

    void InitDefaultGemPacks()
    {
        // Packs 1 to 6 use the same string as id and IAP id. UpdatePrices relies on packs 1 and 6
        // being present.
        for (var i = 1; i <= 6; ++i) {
            var amount = Params.GetGeneralGameParam<int>("IAP_GEMS_PACK" + i);
            var id = IAPDefinitions.GetGemsPack(i);
            var pack = new VirtualItem(id, id, new ProductCount(new Gems(), amount));
            _allProducts[id] = pack;
            _gemPacks.Add(pack);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        UpdatePrices();
        // Called on both success and failure, so the Initialize callback always runs.
        OnInitializationComplete();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        OnInitializationComplete();
    }

    void ApplyPrices(IAPManager iapManager)
    {
        Utils.ForEach(_allProducts.Values, item =>
                      {
                          // An item with no store product logs an error and doesn't get a store
                          // price on this pass.
                          if (iapManager.GetProduct(item.iapId) == null) {
                              Debug.LogErrorFormat("No IAP found for item {0} with iap {1}", item.id, item.iapId);
                          } else {
                              item.ApplyProduct(iapManager.GetProduct(item.iapId));
                          }
                      });
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Reports the purchase complete at once; items are granted in OnPurchaseSuccess, not here.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseComplete(PurchaseEventArgs args)
    {
        OnPurchaseSuccess(args.purchasedProduct.definition.id, args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.receipt);
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
    {
        OnPurchaseFailed(i.definition.id, p);
    }

    void OnInitializationComplete()
    {
        if (_initializationCallback != null) {
            // Cleared after running so each stored callback fires once.
            _initializationCallback();
            _initializationCallback = null;
        }
    }

    public void OnPurchaseSuccess(string iapId, string currency, string receipt)
    {
        // Listeners hear of success before the items are granted.
        purchaseCallback(iapId);
        // Granting waits until _stateInitialized is set by ReadState, so a purchase reported
        // before saved state loads is not applied to balances that will be replaced.
        RunWhen(() =>
                {
                    var product = _pendingPurchase;
                    // The store result must match the pending item's IAP id. Otherwise the pending
                    // item is cleared and an exception is thrown.
                    if (product != null && product.iapId == iapId) {
                        _profiler.OnPurchase(product);

                        CollectPurchasedItem(product.items, product.id, true);
                        var purchaseInfo = new PurchaseInformation{
                            item = product,
                            price = product.price,
                            currency = currency,
                            receipt = receipt
                        };
                        Events.Trigger(GameEvent.Type.IAP_PURCHASED, purchaseInfo);
                        SoundManager.instance.Play("buy");
                        MyGameAnalytics.LogDesign("IAP_OFFER_FINISH", new Pair<MyGameAnalytics.ParameterType, string>(MyGameAnalytics.ParameterType.ID, product.id), null);
                        _pendingPurchase = null;
                    } else {
                        _pendingPurchase = null;
                        throw new Exception("GameEconomy ERROR: Can't give item with ID " + iapId + ". Item doesn't exist.");
                    }
                }, () => _stateInitialized, 0);
    }

    public void OnPurchaseFailed(string productID, PurchaseFailureReason p)
    {
        _pendingPurchase = null;
        // A null id tells purchaseCallback listeners that the purchase failed.
        purchaseCallback(null);
        UIController.instance.ShowAlert(Utils.GetLocalized("Panel.IAP.UnableToPurchase"), "OK", null, null);
        MyGameAnalytics.LogDesign("IAP_OFFER_CANCEL", new Pair<MyGameAnalytics.ParameterType, string>(MyGameAnalytics.ParameterType.ID, productID),
                                  new Pair<MyGameAnalytics.ParameterType, string>(MyGameAnalytics.ParameterType.SOURCE, p.ToString()));
    }

    public VirtualItem SelectSpecialOffer(int farmLevel)
    {
        if (_usingProfiledOffers) {
            return _profiler.SelectSpecialOffer(farmLevel);
        } else {
            // Without profiling, the offer is the non-gem-pack item with the highest minimum level
            // the farm level allows.
            return _allProducts.Values
                               .Where(item => item.offerType != OfferType.GemsPack && item.minLevel <= farmLevel)
                               .MaxT(item => item.minLevel);
        }
    }

    void UpdatePrices()
    {
        ApplyPrices(_iapManager as IAPManager);

        // Pack 1 sets the gem value: a price of 0.99 for an amount of 100 gives 0.0099 per gem,
        // which every item uses for its real-money value.
        var oneGemPack = GetItem(IAPDefinitions.GetGemsPack(1));

        var gemPrice = oneGemPack.price;
        var pricePerGem = gemPrice / oneGemPack.amount;
        Utils.ForEach(_allProducts.Values, item => item.RecalculateRealMoneyValue(pricePerGem));

        // The price of gem pack 6 becomes the profiler's maximum, so it sets the Whale threshold.
        var largestGemPrice = GetItem(IAPDefinitions.GetGemsPack(6)).price;
        if (_usingProfiledOffers) {
            _profiler.UpdatePriceLevels(largestGemPrice);
        }
    }

    public void Purchase(VirtualItem virtualItem)
    {
        // The item is stored before the store call so that the success and failure handlers can
        // find it.
        _pendingPurchase = virtualItem;
        _iapManager.BuyProductID(virtualItem.iapId);
    }

    void CollectPurchasedItem(List<ProductCount> items, string itemID, bool withAnalytics)
    {
        foreach (var item in items) {
            // Products with no animation target are collected directly. Others wake their storage
            // first, and farm tools also get the special animation.
            if (item.product.GetAnimationTarget() == null) {
                item.Collect();
            } else if (typeof(FarmTool).IsAssignableFrom(item.product.GetType())) {
                Storage.ForType(item.product.GetType()).AwakeForceMode();
                item.WithSpecialAnimation().CollectAndAnimate();
            } else {
                Storage.ForType(item.product.GetType()).AwakeForceMode();
                item.CollectAndAnimate();
            }

            if (withAnalytics) {
                MyGameAnalytics.LogResourceGet(item, MyGameAnalytics.RESOURCE_FLOW_WAY.IAP, itemID);
            }
        }
    }

    /// <summary>
    /// Grants a catalog item's contents without payment or resource analytics. Returns false for an
    /// unknown id.
    /// </summary>
    public bool CollectItem(string itemID)
    {
        if (_allProducts.ContainsKey(itemID)) {
            var item = _allProducts[itemID];
            CollectPurchasedItem(item.items, item.id, false);
            return true;
        }
        return false;
    }

    // --- Getters ---------------------------------------------------
    public List<VirtualItem> GetGemPacks()
    {
        return _gemPacks;
    }

    public VirtualItem GetItem(string itemID)
    {
        if (_allProducts.ContainsKey(itemID)) {
            return _allProducts[itemID];
        }
        return null;
    }

    public bool IsSpecialPack(string id)
    {
        return IAPDefinitions.IsSpecialPack(id);
    }

    public void RestorePurchases()
    {
    }

    /// <summary>
    /// Matches the runtime type's exact name, so any other product type throws.
    /// </summary>
    static public Currency GetCurrencyForProduct(Product product)
    {
        switch (product.GetType().Name) {
            case "Coins":
                return Currency.Coins;
            case "Gems":
                return Currency.Gems;
            case "Clovers":
                return Currency.Clovers;
        }
        throw new Exception("Currency not found for product name: " + product.GetName());
    }

    /// <summary>
    /// ReadState expects this order: coins, gems, welcome flag, pending flag with its id, then
    /// profiler state.
    /// </summary>
    public void WriteState(ES2Writer writer)
    {
        writer.Write(coins);
        writer.Write(gems);
        writer.Write(_welcomePackPurchased);
        writer.Write(_pendingPurchase != null);
        if (_pendingPurchase != null)
            writer.Write(_pendingPurchase.id);
        _profiler.WriteState(writer);
    }

    public void ReadState(StateReader reader)
    {
        coins = reader.Read<int>();
        gems = reader.Read<int>();
        _welcomePackPurchased = reader.Read<bool>();
        // Fields after the welcome flag are read only when CanRead(1265) allows; otherwise the
        // pending purchase and profiler keep their current state.
        if (reader.CanRead(1265)) {
            bool hasPendingPurchase = reader.Read<bool>();
            if (hasPendingPurchase) {
                string pendingPurchaseId = reader.Read<string>();
                // The pending purchase is restored by id, and GetItem gives null if the catalog
                // doesn't have that id at this point.
                _pendingPurchase = GetItem(pendingPurchaseId);
            }
            _profiler.ReadState(reader);
        }
        // Set even when the newer fields are skipped, which releases any grants OnPurchaseSuccess
        // is holding back.
        _stateInitialized = true;
    }

    public bool purchasingAvailable
    {
        get {
            // Purchasing needs both a network connection and an initialized store.
            return BackendManager.isNetworkAvailable && _iapManager.IsControllerInitialized();
        }
    }

    public bool usingProfiledOffers
    {
        get { return _usingProfiledOffers; }
    }

    public VirtualItem pendingPurchase
    {
        get { return _pendingPurchase; }
    }

}

/*
 * Sells four token packs through Google Play billing using Prime31's GoogleIAB plugin, then
 * credits the tokens to the player profile. Deploy subscribes the handlers to GoogleIABManager
 * events once, shows a wait popup and starts billing. When billing is supported, an inventory
 * query runs; its result copies store prices into productList and opens the purchase popup. A
 * successful purchase adds the matching product's value to Profile tokens and saves. On purchase
 * response 7, the product in consumeProductID is consumed and, once consumption succeeds, bought
 * again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class IAPManager : KJSingleton<IAPManager> {

    /// <summary>
    /// Filled by OnInitialize with the four packs; queryInventorySucceededEvent writes each
    /// matching sku's price into cost.
    /// </summary>
    public List<IAPProduct> productList;
    /// <summary>
    /// Guards AddListeners and RemoveListeners so each handler is subscribed at most once and
    /// removed only if it was added.
    /// </summary>
    private bool listenersAdded = false;
    /// <summary>
    /// Ids passed to queryInventory; they equal the ids given to AddProduct, which is how returned
    /// prices and purchases find their product.
    /// </summary>
    private string[] skus = new string[]{ "hc1", "hc2", "hc3", "hc4" };
    /// <summary>
    /// Set by the caller before a purchase; it is the id consumed on response 7 and then purchased
    /// again after consumption succeeds.
    /// </summary>
    public string consumeProductID = string.Empty;

    protected override void OnInitialize() {
        InitializeProducts();
    }

    private void InitializeProducts(){
        AddProduct( id: "hc1", value: 10 );
        AddProduct( id: "hc2", value: 30 );
        AddProduct( id: "hc3", value: 70 );
        AddProduct( id: "hc4", value: 160 );
    }

    /// <summary>
    /// Creates the list on first add, so productList is not null after InitializeProducts; name and
    /// id both receive id.
    /// </summary>
    private void AddProduct( string id = "HCX",  int value = 10 ){
        IAPProduct product = new IAPProduct();
        product.name = id;
        product.id = id;
        product.value = value;
        if( productList == null ) productList = new List<IAPProduct>();
        productList.Add( product );
    }

    public void Deploy(){
        KJ.Debug.Log( "Deploy IAPManager" );
        AddListeners();
        GetProductList();
    }

    public void GetProductList(){
        // A negative timeout is passed; the wait popup stays open until a billing handler calls
        // CloseWait, with IAPTimeout as the timeout callback.
        KJPopUp.DeployWait( timeout:-1.0f, timeoutDelegate: IAPTimeout );

        string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        // Results arrive later through billingSupportedEvent or billingNotSupportedEvent, so
        // AddListeners must run first, as Deploy does.
        Prime31.GoogleIAB.init( base64EncodedPublicKey );

    }

    private void IAPTimeout(){
        KJ.Debug.Log( "Timeout" );
        StandardPopup.Deploy( title:"Error", message:"Unable to connect to iTunes." );
    }

    private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ){
        Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
        KJ.Debug.Log( purchases );
        KJ.Debug.Log( skus );
        // Each returned sku sets cost on every product with the same id; products with no returned
        // sku keep "NULL COST".
        foreach( GoogleSkuInfo sku in skus ){
            foreach( IAPProduct product in productList ){
                if( product.id == sku.productId ){
                    product.cost = sku.price;
                }
            }
        }
        KJPopUp.CloseWait();
        IAPPopup.Deploy();
    }

    private void purchaseSucceededEvent( GooglePurchase purchase  ){
        Debug.Log( "purchaseSuccessfulEvent: " + purchase );
        KJPopUp.CloseWait();
        // Fallback when no id matches: its value is 0, so tokens stay unchanged but the success
        // popup still shows; a purchase of "hc3" adds 70.
        IAPProduct iapProduct = new IAPProduct();
        foreach( IAPProduct product in productList ){
            if( product.id == purchase.productId ){
                iapProduct = product;
                break;
            }
        }
        KJSingleton<Profile>.Singleton.tokens += iapProduct.value;
        DataController.Save();
        StandardPopup.Deploy( title:"DONE", message: "Purchase successful.");
    }

    private void productListRequestFailedEvent( string error ){
        Debug.Log( "productListRequestFailedEvent: " + error );
        StandardPopup.Deploy( title:"Error", message: "Unable to retrieve products.");
    }

    private void purchaseFailedEvent( string error, int response ){
        UnityEngine.Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
        // Consumes consumeProductID instead of reporting an error; consumePurchaseSucceededEvent
        // then retries the purchase, so the wait popup stays open.
        if( response == 7 ){
            Prime31.GoogleIAB.consumeProduct( consumeProductID );
        }else{
            StandardPopup.Deploy( title:"Error", message: "purchaseFailedEvent: " + error + ", response: " + response );
            KJPopUp.CloseWait();
        }

    }

    private void billingSupportedEvent(){
        UnityEngine.Debug.Log( "billingSupportedEvent" );
        KJ.Debug.Log( "Request Product Data" );
        // The answer comes back through queryInventorySucceededEvent or
        // productListRequestFailedEvent.
        Prime31.GoogleIAB.queryInventory( skus );
    }

    private void billingNotSupportedEvent( string error ){
        UnityEngine.Debug.Log( "billingNotSupportedEvent: " + error );
        StandardPopup.Deploy( title:"Error", message: "Billing not supported on the device" );
        KJPopUp.CloseWait();
    }

    private void consumePurchaseSucceededEvent( GooglePurchase purchase  ){
        // Finishes the response-7 path by buying consumeProductID again; success then arrives in
        // purchaseSucceededEvent.
        Prime31.GoogleIAB.purchaseProduct( consumeProductID );
        UnityEngine.Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
    }

    private void consumePurchaseFailedEvent( string error  ){
        UnityEngine.Debug.Log( "consumePurchaseFailedEvent: " + error );
        StandardPopup.Deploy( title:"Error", message: "consumePurchaseFailedEvent: " + error );
        KJPopUp.CloseWait();
    }

    // listens for events
    public void AddListeners(){
        if( !listenersAdded ){
            listenersAdded = true;
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += productListRequestFailedEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }
    }

    /// <summary>
    /// Unsubscribes the same eight handlers and clears the flag so AddListeners can subscribe them
    /// again.
    /// </summary>
    public void RemoveListeners(){
        if( listenersAdded ){
            listenersAdded = false;
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= productListRequestFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }
    }

}

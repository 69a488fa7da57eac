/*
 * Queues purchase results reported by Unity IAP callbacks and passes them to DonateManager from
 * Update, on the main thread. This happens only while StockManager enables the listener and the
 * game data manager exists. Successful products and (product, failure reason) pairs are kept in
 * separate lists. Each list is cleared after a processing pass whether or not a call threw, so
 * entries are handled at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class IAPListenerHalper : MonoBehaviour {

	private static IAPListenerHalper instance;

	public static IAPListenerHalper Instance
	{
		get
		{
			if ( !instance )
			{
				IAPListenerHalper[] objList = Resources.FindObjectsOfTypeAll<IAPListenerHalper>();
				if (objList.Length > 0)
				{
					instance = objList[0];
				}
			}
			return instance;
		}
	}

	protected List<Product> completePurchList = new List<Product>();
	/// <summary>
	/// Each entry is a two-element ArrayList holding the Product at index 0 and its
	/// PurchaseFailureReason at index 1, read back in the same order in Update.
	/// </summary>
	protected List<ArrayList> failedPurchList = new List<ArrayList>();

	public void DonateCopmlete( Product _product )
	{
		completePurchList.Add(_product);
	}
	
	public void DonateFailed( Product _product, PurchaseFailureReason _reasone )
	{
		ArrayList newArr = new ArrayList();
		newArr.Add(_product);
		newArr.Add(_reasone);
		failedPurchList.Add(newArr);
	}

	protected void Start()
	{

	}

	protected void Update()
	{
		//Опрос прследнего вызова из events в потоке IAP
		if ( StockManager.Instance && StockManager.Instance.UseIAPListener )
		{
			// Queued items wait while the game data manager is absent and are processed on a later
			// frame once it exists.
			if ( completePurchList.Count > 0 && Singleton.Instance.IsGameDataManagerNotNull() )
				try
				{
					//Перебираем список выполненных покупок
					foreach( Product _product in completePurchList )
					{
						DonateManager.Instance.CompleteDonate( _product, false );
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError( string.Format("IAPListenerHalper error completePurchProcess | {0}", e.Message) );
				}
				finally
				{
					completePurchList.Clear();
				}

			if ( failedPurchList.Count > 0 && Singleton.Instance.IsGameDataManagerNotNull() )
				try
				{
					//Перебираем список невыполненных покупок
					foreach( ArrayList _data in failedPurchList )
					{
						// The casts rely on the order in which DonateFailed added the two
						// elements.
						Product _product = (Product)(_data[0]);
						PurchaseFailureReason _reasone = (PurchaseFailureReason)(_data[1]);
						DonateManager.Instance.DonateFailed( _product, _reasone );	
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError( string.Format("IAPListenerHalper error failedPurchProcess | {0}", e.Message) );
				}
				finally
				{
					failedPurchList.Clear();
				}
		}
	}

}

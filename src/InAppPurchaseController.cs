/*
 * Singleton for in-app purchases that declares no members of its own.
 */
using UnityEngine;

public class InAppPurchaseController : Singleton<InAppPurchaseController> {

}

// Stands in for the Prime31 plug-in's GoogleIABManager: hands the answer to a purchase to the game's listeners.
using System;

public static class GoogleIABManager
{
	public static Action purchaseSucceededEvent;
	public static Action purchaseCancelledEvent;
	public static Action purchaseFailedEvent;
}

/*
 * Builds analytics events for offers and in-app purchases and sends them through
 * AnalytiAll.EventManager.LogEvent. Each method fills a new string dictionary with a source name
 * and the config version, adds its own keys, and logs one named event. StartOfferFull calls it
 * when the offer is shown, closed or bought, or when the store is not ready.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomCode;
using UnityEngine.SceneManagement;
public static class SunrizeAnalytics
{
	
	/// <summary>
	/// Sent as the version_config value with every event.
	/// </summary>
	public static string ConfigVersion = "0.0.1";
	
	/// <summary>
	/// StartOfferFull passes the same text as a string literal, so the two must match for events to
	/// be grouped together.
	/// </summary>
	public const string start_sunrise_offer = "start_sunrise_offer"; //Стартовое предложение
	public const string sunrise_interface = "sunrise_interface"; //В интерфейсном окне
	public const string sunrise = "sunrise"; // В магазине
	
	// КОНСТАНТЫ КЛЮЧЕЙ ДАННЫХ
	private const string session = "session";
	/// <summary>
	/// Every event carries the offer name under this key.
	/// </summary>
	private const string source = "source";
	/// <summary>
	/// The dotted key is used only by the OfferClose overload that takes a delay.
	/// </summary>
	private const string sourceTime = "source.time";
	private const string countInSession = "countInSession"; //Количество показов предложения за сессию (активную жизнь приложения)
	private const string version_config = "version_config"; 
	private const string bundle = "bundle"; 

	// просто для проверки доступности хвх ОТОБРАЗИТЬ КРЕСТИК
	private const string buttonShow = "buttonShow";
	// просто для проверки доступности хвх НАЖАТЬ КРЕСТИК
	private const string buttonPress = "buttonPress";
	// в виде какого типа отображается его попытка: текст, кнопка, иконка
	private const string crossShowType = "crossShowtype";
	//с какого ресурса произошло отображение данного события: поп-ап, палочка в углу, нарисованная кнопка и т.п.
	private const string crossPressType = "crossPresstype";

	
	/// <summary>
	/// Called from StartOfferFull.Show before the offer decision; it logs nothing.
	/// </summary>
	public static void ConfigVersionEnabled()
	{
	}
	/// <summary>
	/// Logs "offerShow" with the offer, the stored show count as session, and the count in this
	/// run.
	/// </summary>
	public static void OfferShow(string nameOffer, int numSession, int counInSessionValue)
	{
		// Each key is added once; Dictionary.Add throws on a duplicate key.
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(session, numSession.ToString());
		param.Add(countInSession, counInSessionValue.ToString());
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("offerShow", param);
	}

	public static void OfferClose(string nameOffer)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		// The cross type keys get the literal strings "buttonShow" and "buttonPress" as their
		// values.
		param.Add(crossShowType, buttonShow);
		param.Add(crossPressType, buttonPress);
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("offerClose", param);
	}

	/// <summary>
	/// Same as the overload above, plus the delay in whole seconds under "source.time".
	/// </summary>
	public static void OfferClose(string nameOffer, int delaySeconds)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(crossShowType, buttonShow);
		param.Add(crossPressType, buttonPress);
		param.Add(sourceTime, delaySeconds.ToString());
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("offerClose", param);
	}

	/// <summary>
	/// Logs "IAP.buy" with the product id under "bundle".
	/// </summary>
	public static void IapBuyOffer(string nameOffer, string iapBundle)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(bundle, iapBundle);
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("IAP.buy", param);
	}
	/// <summary>
	/// Success, cancel and error each log their own event name with only the source and the config
	/// version.
	/// </summary>
	public static void SuccessIAP(string nameOffer)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("IAP.buy.success", param);
	}
	public static void CancelIAP(string nameOffer)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);


		AnalytiAll.EventManager.LogEvent("IAP.buy.cancel", param);
	}
	public static void ErrorIAP(string nameOffer)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(source, nameOffer);
		param.Add(SunrizeAnalytics.version_config, SunrizeAnalytics.ConfigVersion);

		AnalytiAll.EventManager.LogEvent("IAP.buy.error", param);
	}
	
	
	
}

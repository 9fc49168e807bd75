/*
 * Wraps the Upsight SDK to record custom, milestone and store purchase events, to show
 * interstitial, rewarded and offline-rewarded billboards, and to track per-scope milestone content
 * requests with retries and back-off. The constructor sets up logging, user attributes, SDK init
 * and the billboard timeout timer. The caller must then call Update(dt) every frame to step the
 * milestone timers and that timeout. Billboard and reward handlers are placed in static
 * UpsightManager fields, so each new show replaces the handlers of the previous one. Ad counters
 * and the last interstitial time are kept in PlayerPrefs, and billboard dismiss handling is
 * deferred to a later frame through Dispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace UPS
{
	// Use this class for uniformity between analytics wrappers
	public class AnalyticsWrapper
	{
		/// <summary>
		/// Callback signatures handed to callers; in the dismiss callbacks, timedOut/timeOut is
		/// true when the billboard timeout timer fired instead of the SDK reporting a dismiss.
		/// </summary>
		public delegate void OnBillboardDismissed (string scope, bool timedOut);
		public delegate void OnBillboardShown (string scope, UpsightContentAttributes attribs);
		public delegate void OnMilestoneDirtyF (AnalyticsWrapper.MilestoneEvent ev);
		public delegate void OnReceiveRewardF (UpsightReward reward);
		public delegate void OnRefreshInterstitialF ();
		public delegate void OnRewardedAdDismissed (string scope, UpsightReward reward, bool timeOut);
		public delegate void OnRewardedAdShown (string scope, UpsightContentAttributes attribs);
		public delegate void OnUpdateUserAttribsF (UserAttributes attributes);

		/// <summary>
		/// InitBillboard reads billboard_timeout from Analytics.config, so that config must already
		/// exist when this constructor runs.
		/// </summary>
		public AnalyticsWrapper(bool debugLogging = false)
		{
			this.debugLogging = debugLogging;
			logger = new DebugLogging (debugLogging ? DebugLogging.DebugTypes.Editor : DebugLogging.DebugTypes.None);

			logger.Log ("Initialising Analytics Wrapper...");

			InitBase ();
			InitBillboard ();
			InitMilestones ();
		}

		private void InitBase()
		{
			// Created before any event is logged, because UpdateUserAttributes hands this object
			// to onUpdateUserAttribs before each custom or milestone event.
			userAttribs = new UserAttributes(debugLogging);
			UpsightManager.init ();
			if (debugLogging)
			{
				Upsight.setLoggerLevel (UpsightLoggerLevel.Debug);
			}
		}

		/// <summary>
		/// Gives a subscriber the chance to fill in userAttribs just before an event is recorded;
		/// with no handler set it does nothing.
		/// </summary>
		private void UpdateUserAttributes()
		{
			if (onUpdateUserAttribs != null)
			{
				onUpdateUserAttribs (userAttribs);
			}
		}

		/// <summary>
		/// Pass elapsed seconds each frame; without this, milestone retries never run and a
		/// billboard that never appears is never closed by the timeout.
		/// </summary>
		public void Update(float dt)
		{
			UpdateMilestone (dt);
			UpdateBillboard (dt);
		}

		/// <summary>
		/// Builds "key: value" pairs joined by ", " for debug output, printing N/A for null values.
		/// Example: {a: 1, b: null} gives "a: 1, b: N/A, (userAttribs): ...". The user attributes
		/// part is appended even when props is null or empty.
		/// </summary>
		private string PropsToString(Dictionary<string, object> props, bool incUserAttribs = true)
		{
			string str = string.Empty;
			if (props != null)
			{
				int index = 0;
				foreach (var kv in props)
				{
					str += kv.Key + ": " + (kv.Value != null ? kv.Value.ToString () : "N/A");
					// The separator is skipped only after the last entry, found by comparing the
					// running index with props.Count - 1.
					str += index == props.Count - 1 ? string.Empty : ", ";

					++index;
				}
			}
			if (incUserAttribs)
			{
				str += string.Format (", (userAttribs): {0}", userAttribs.ToString ());
			}
			return str;
		}

		/// <summary>
		/// Attributes are refreshed first so the recorded event sees the latest values; the debug
		/// log comes after the SDK call.
		/// </summary>
		public void LogEvent (string scope, Dictionary<string, object> props = null)
		{
			UpdateUserAttributes ();
			Upsight.recordCustomEvent (scope, props);
			DebugLogEvent ("CustomEvent", scope, props);
		}

		public void LogSessionlessEvent (string scope, Dictionary<string, object> props = null)
		{
			UpdateUserAttributes ();
			Upsight.recordSessionlessCustomEvent (scope, props);
			DebugLogEvent ("SessionlessCustomEvent", scope, props);
		}

		/// <summary>
		/// Returns early so PropsToString's string building only happens when debug logging is on.
		/// </summary>
		private void DebugLogEvent (string name, string scope, Dictionary<string, object> props = null)
		{
			if (!debugLogging)
				return;
			
			logger.Log(string.Format("{0} [{1}]: {2}", scope, name, PropsToString(props)));
		}

		/// <summary>
		/// Price comes from the store's localized price cast to double, and the total is price
		/// times quantity. Example: 0.99 and quantity 3 give 2.97. The event is always recorded
		/// with the Buy resolution.
		/// </summary>
		public void LogGenericPurchase (Product product, int quantity, Dictionary<string, object> props = null)
		{
			double price = (double)product.metadata.localizedPrice;
			double totalPrice = price * quantity;
			string currency = product.metadata.isoCurrencyCode;

			Upsight.recordMonetizationEvent (totalPrice, currency, UpsightPurchaseResolution.Buy, product.definition.id, price, quantity, props);
			if (debugLogging)
			{
				logger.Log (string.Format ("LogGenericPurchase product: {0}, currency: {1}, price: {2}, totalPrice: {3}, quantity: {4}, props: {5}",
					product.definition.id, currency, price, totalPrice, quantity, PropsToString(props)));
			}
		}

		public void LogGooglePlayPurchase (Product product, int quantity, string inAppPurchaseData, string inAppDataSignature, Dictionary<string, object> props = null)
		{
			double price = (double)product.metadata.localizedPrice;
			double totalPrice = price * quantity;
			string currency = product.metadata.isoCurrencyCode;

			Upsight.recordGooglePlayPurchase (quantity, currency, price, totalPrice, product.definition.id, 0, inAppPurchaseData, inAppDataSignature, props);
			if (debugLogging)
			{
				logger.Log (string.Format ("LogGooglePlayPurchase product: {0}, currency: {1}, price: {2}, totalPrice: {3}, quantity: {4}, \n\t\t\t\t\tresponse code: {5}, data: {6}, signature: {7}, props: {8}",
					product.definition.id, currency, price, totalPrice, quantity, 0, inAppPurchaseData, inAppDataSignature, PropsToString(props)));
			}
		}

		/// <summary>
		/// Unlike the Google Play variant, no total price is computed; the unit price, quantity and
		/// transaction id are passed straight to the SDK.
		/// </summary>
		public void LogAppleStorePurchase (Product product, int quantity, string transactionId, Dictionary<string, object> props = null)
		{
			double price = (double)product.metadata.localizedPrice;
			string currency = product.metadata.isoCurrencyCode;

			Upsight.recordAppleStorePurchase (quantity, currency, price, transactionId, product.definition.id, UpsightPurchaseResolution.Buy, props);
			if (debugLogging)
			{
				logger.Log (string.Format ("LogAppleStorePurchase product: {0}, currency: {1}, price: {2}, quantity: {3}, \n\t\t\t\t\ttransaction identifier: {4}, props: {5}",
					product.definition.id, currency, price, quantity, transactionId, PropsToString(props)));
			}
		}

		// Log a purchase by providing a raw receipt (json string). It will parse it for you to make sure the data it sends
		// is always correct. (avoids corrupt data)
		public bool LogPurchase (Product product, IPurchaseReceipt receipt, Dictionary<string, object> props = null)
		{
			// Only a GooglePlayReceipt is accepted; any other receipt type, or null, logs an error
			// and returns false without recording anything.
			GooglePlayReceipt googleReceipt = receipt as GooglePlayReceipt;
			if (googleReceipt == null)
			{
				logger.LogError (string.Format ("Failed to get google play receipt for product {0}", product.definition.id));
				return false;
			}

			// The data sent is parsed from product.receipt, not from the receipt argument, which
			// is only type-checked above.
			GooglePurchaseData googlePurchaseData = GooglePurchaseData.Parse (product.receipt);
			if (googlePurchaseData == null)
			{
				logger.LogError (string.Format ("Failed to parse google purchase data for product {0}", product.definition.id));
				return false;
			}

			// Quantity is fixed at 1 for receipt-based logging.
			LogGooglePlayPurchase (product, 1, googlePurchaseData.inAppPurchaseData, googlePurchaseData.inAppDataSignature, props);
			return true;
		}

		// [LTM][Retention] One way to measure the recency of a players last session
		public int lastInterstitialAdTime { get; private set; }

		/// <summary>
		/// Timer duration comes from config at init time. lastInterstitialAdTime reads 0 when no
		/// interstitial was ever recorded, because PlayerPrefs.GetInt defaults to 0.
		/// </summary>
		public void InitBillboard()
		{
			billboardTimeoutTimer = new UTimer (Analytics.config.GetFloat("billboard_timeout"));
			lastInterstitialAdTime = GetLastInterstitialAdTime ();
		}

		// [LTM][Retention] Track player activity over the game/lifetime
		public const string kPrefsNumRewardedAdsWatched = "num_rewarded_ads_watched";
		/// <summary>
		/// PlayerPrefs keys for the lifetime ad counters and the Unix-seconds time of the last
		/// interstitial.
		/// </summary>
		public const string kPrefsNumInterstitialAdsWatched = "num_interstitial_ads_watched";
		public const string kPrefsNumAdsWatched = "num_ads_watched";
		public const string kPrefsLastInterstitialAdTime = "last_interstitial_ad_time";

		public OnReceiveRewardF onReceiveReward;
		public OnRefreshInterstitialF onRefreshInterstitial;

		/// <summary>
		/// Each counter getter reads PlayerPrefs directly and returns 0 when the key was never
		/// written.
		/// </summary>
		public int GetNumRewardedAdsWatched()
		{
			return PlayerPrefs.GetInt (kPrefsNumRewardedAdsWatched);
		}

		public int GetNumInterstitialAdsWatched()
		{
			return PlayerPrefs.GetInt (kPrefsNumInterstitialAdsWatched);
		}

		public int GetNumAdsWatched()
		{
			return PlayerPrefs.GetInt (kPrefsNumAdsWatched);
		}

		public int GetLastInterstitialAdTime()
		{
			return PlayerPrefs.GetInt (kPrefsLastInterstitialAdTime);
		}

		/// <summary>
		/// Changing the duration also restarts the cooldown from now and fires
		/// onRefreshInterstitial through RefreshInterstitialCooldown.
		/// </summary>
		public void SetInterstitialCooldownDuration(int newCooldown)
		{
			interstitialCooldownDuration = newCooldown;

			// Refresh countdown timer with new duration
			RefreshInterstitialCooldown ();
		}

		public int GetInterstitialCooldownDuration()
		{
			return interstitialCooldownDuration;
		}

		/// <summary>
		/// Remaining = duration - clamp(now - last, 0, duration). Example: duration 300, last 1000,
		/// now 1120 gives 180; now 1500 gives 0. A clock earlier than last clamps to 0 and gives
		/// the full 300. With the default duration of 0 the result is always 0.
		/// </summary>
		public int GetInterstitialCooldownRemaining()
		{
			int unixNow = (int)Util.UnixSecondsNow ();
			int cooldownRemaining = interstitialCooldownDuration - Mathf.Clamp (unixNow - lastInterstitialAdTime, 0, interstitialCooldownDuration);
			return cooldownRemaining;
		}

		/// <summary>
		/// Stores the current Unix second both in memory and in PlayerPrefs; PlayerPrefs.Save is
		/// not called here.
		/// </summary>
		public void RefreshInterstitialCooldown()
		{
			long unixNow = Util.UnixSecondsNow ();
			lastInterstitialAdTime = (int)unixNow;
			PlayerPrefs.SetInt (kPrefsLastInterstitialAdTime, (int)unixNow);

			if (onRefreshInterstitial != null)
			{
				onRefreshInterstitial ();
			}
		}

		/// <summary>
		/// A null reward is dropped, so onReceiveReward never receives null. This matters because
		/// ShowRewardedAd passes a null reward after a timeout.
		/// </summary>
		public void ApplyReward(UpsightReward reward)
		{
			if (reward == null)
			{
				return;
			}

			if (onReceiveReward != null)
			{
				onReceiveReward (reward);
			}
		}

        private void UpdateBillboard(float dt)
		{
			// The single timeout timer only advances through this call from Update.
			billboardTimeoutTimer.Step (dt);
		}

		/// <summary>
		/// Shared by every billboard show; ShowBillboard clears its onComplete and restarts it each
		/// time.
		/// </summary>
		private UTimer billboardTimeoutTimer;
		/// <summary>
		/// Seconds; stays 0 until SetInterstitialCooldownDuration is called.
		/// </summary>
		private int interstitialCooldownDuration;

		public void ShowRewardedAd(string scope, bool autoApplyReward,
			OnRewardedAdShown onShow = null, OnRewardedAdDismissed onDismissed = null)
		{
			// Both locals are captured by the callbacks below. onDismissed runs only after the
			// billboard dismissal has been seen and either a reward has arrived or the dismissal
			// was a timeout. Example: reward first, then dismiss, fires on the dismiss. A dismiss
			// without timeout fires only once the reward arrives.
			UpsightReward retReward = null;
			bool billboardDismissed = false;

			// [HACK] Used to wait until both the reward callback and billboard dismiss callback are triggered (or it times out) before
			// returning. There's an annoying scenario where the billboard is shown while the game is suspended (in background)
			// and the reward callback is triggered much earlier than the billboard dismiss, causing the code to return
			OnBillboardDismissed tryDismiss = (string s, bool timedOut) =>
			{
				if ((retReward != null || timedOut) && billboardDismissed)
				{
					// The rewarded counter grows only when an actual reward was received, not on a
					// timeout.
					if (retReward != null)
						Util.IncrementPrefsInt(kPrefsNumRewardedAdsWatched);
					if (autoApplyReward)
					{
						ApplyReward (retReward);
					}

					if (onDismissed != null)
					{
						onDismissed (scope, retReward, timedOut);
					}
				}
			};

			ShowBillboard (scope, 
				(string s, UpsightContentAttributes attribs) =>
				{
					if (onShow != null)
					{
						onShow (s, attribs);
					}
				},
				(string s, bool timedOut) =>
				{
					billboardDismissed = true;
					tryDismiss (scope, timedOut);
				}
			);

			// Set the reward callback
			UpsightManager.billboardDidReceiveRewardEvent = (reward) => 
			{
				// delete the callback so it doesn't keep getting triggered
				UpsightManager.billboardDidReceiveRewardEvent = null;

				retReward = reward;
				tryDismiss(scope, false);
			};
		}
			
		public void ShowOfflineRewardedAd(string scope, bool autoApplyReward, string rewardId, int quantity = 1,
			OnRewardedAdShown onShow = null, OnRewardedAdDismissed onDismissed = null)
		{
			// No SDK reward is awaited. On dismiss, including a timeout, a local reward is built
			// from rewardId and quantity, the interstitial cooldown is refreshed and the rewarded
			// counter is incremented.
			ShowBillboard (scope, 
				(string s, UpsightContentAttributes attribs) =>
				{
					if (onShow != null)
					{
						onShow (s, attribs);
					}
				},
				(string s, bool timedOut) =>
				{
					RefreshInterstitialCooldown();
					Util.IncrementPrefsInt(kPrefsNumRewardedAdsWatched);

					// Create an offline reward
					UpsightReward reward = new UpsightReward ();
					reward.billboardScope = scope;
					reward.productIdentifier = rewardId;
					reward.quantity = quantity;
					reward.signatureData = null;

					if (autoApplyReward)
					{
						ApplyReward (reward);
					}

					if (onDismissed != null)
					{
						onDismissed (scope, reward, timedOut);
					}
				}
			);
		}

		public void ShowInterstitialAd(string scope,
			OnBillboardShown onShow = null, OnBillboardDismissed onDismissed = null)
		{
			ShowBillboard (scope, 
				(string s, UpsightContentAttributes attribs) =>
				{
					if (onShow != null)
					{
						onShow (s, attribs);
					}
				},
				(string s, bool timedOut) =>
				{
					// A timed-out interstitial leaves the cooldown and the interstitial counter
					// untouched.
					if (!timedOut)
					{
						RefreshInterstitialCooldown();
						Util.IncrementPrefsInt(kPrefsNumInterstitialAdsWatched);
					}
					// Runs after ShowBillboard's deferred handler has already incremented the
					// total ads counter, so that count is persisted too.
					PlayerPrefs.Save();

					if (onDismissed != null)
					{
						onDismissed (s, timedOut);
					}
				}
			);
		}

		/// <summary>
		/// Installs one-shot appear and dismiss handlers on the SDK, requests the billboard on a
		/// later frame, and, if a timeout is configured, starts a timer that fakes appear and
		/// dismiss when no content shows.
		/// </summary>
		public void ShowBillboard(string scope, OnBillboardShown onShow = null, OnBillboardDismissed onDismissed = null)
		{
			logger.Log(string.Format("Showing analytics billboard {0}...", scope));

			// Initialise callbacks
			OnBillboardShown onUpsightShow = (string s, UpsightContentAttributes attribs) =>
			{
				// Once content appears the timeout is cancelled, so the dismiss is left to the
				// SDK.
				billboardTimeoutTimer.Stop ();
				billboardTimeoutTimer.onComplete = null;

				// No more updates, get rid of the callback
				UpsightManager.onBillboardAppearEvent = null;

				logger.Log(string.Format("Analytics billboard {0} shown", scope));

				if (onShow != null)
				{
					onShow (s, attribs);
				}
			};

			// Assigning replaces any handler left from an earlier billboard.
			UpsightManager.onBillboardAppearEvent = (string s, UpsightContentAttributes attribs) =>
				{
					// Is triggered only once, callback is deleted after
					onUpsightShow(s, attribs);
				};

			// Shared by the SDK dismiss path (timeOut false) and the timeout path (timeOut true).
			OnBillboardDismissed onUpsightDismiss = (string s, bool timeOut) =>
				{
					// No more updates, get rid of the callback
					UpsightManager.onBillboardDismissEvent = null;

					// Dispatch on the next unity update to make sure we're getting the latest data (for PlayerPrefs ints)
					Dispatcher.Instance.OnNextUnityUpdate(() =>
					{
						// Restarts the content request for this scope's milestone, if one is
						// registered, so content is fetched again for the next show.
						ResetMilestone(scope);

						logger.Log(string.Format("Analytics billboard {0} dismissed", scope));
						// The total ads counter only counts real dismissals.
						if (!timeOut)
							Util.IncrementPrefsInt(kPrefsNumAdsWatched);

						if (onDismissed != null)
						{
							onDismissed (s, timeOut);
						}
					});
				};

			UpsightManager.onBillboardDismissEvent = (string s) =>
				{
					// Is triggered only once, callback is deleted after
					onUpsightDismiss(s, false);
				};

			// Stop and remove any billboard timeout callback
			billboardTimeoutTimer.Stop ();
			// Drops a timeout left from a previous billboard before this one is set up, so an old
			// timer cannot close the new scope.
			billboardTimeoutTimer.onComplete = null;

			// Start the billboard (async - will trigger the on appear callback)
			Dispatcher.Instance.OnNextUnityUpdate(() =>
				{
					Upsight.prepareBillboard (scope);
				}
			);

			// Start a timeout timer to force close the billboard if the appear and disappear callbacks aren't invoked
			// ie no ad for the scope is actually shown then we don't block the game
			if (billboardTimeoutTimer.duration > 0.0f)
			{
				// The synthesized appear passes null attributes, so onShow handlers must accept
				// null; the dismiss then runs with timeOut true.
				billboardTimeoutTimer.onComplete = () =>
					{
						logger.Log(string.Format("Billboard timeout, content wasn't shown for scope {0}", scope));

						DestroyBillboard(scope);

						// Trigger the appear and disappear callbacks invoke functions
						onUpsightShow(scope, null);
						onUpsightDismiss(scope, true);
					};
				billboardTimeoutTimer.Restart ();
			}
		}

		public void DestroyBillboard(string scope)
		{
			Upsight.destroyBillboard (scope);
			logger.Log (string.Format ("Analytics billboard {0} destroyed", scope));
		}

		public OnUpdateUserAttribsF onUpdateUserAttribs;
		public OnMilestoneDirtyF onMilestoneDirty;

		// Initialise milestone
		public void InitMilestones()
		{
		}

		// Register a scope, use the returned object to track metrics for that scope
		public MilestoneEvent RegisterScope(string scope)
		{
			MilestoneEvent ev;
			// A new scope gets a MilestoneEvent whose onDirty is forwarded to onMilestoneDirty. A
			// duplicate scope logs an error and returns the existing object. The event stays
			// unstarted until StartMilestone is called.
			if (!activeMilestones.TryGetValue (scope, out ev))
			{
				ev = new MilestoneEvent (this, logger, scope);
				activeMilestones [scope] = ev;

				ev.onDirty += () =>
				{
					// onMilestoneDirty is read when the event fires, so handlers assigned after
					// registration still receive it.
					if (onMilestoneDirty != null)
					{
						onMilestoneDirty(ev);
					}
				};
			}
			else
			{
				logger.LogError(string.Format("Scope {0} is already registered!", scope));
			}

			return ev;
		}

		// Get's the milestone event object if it was initialised
		public MilestoneEvent GetMilestone(string scope)
		{
			MilestoneEvent ev;
			// Returns null for a scope that was never registered.
			if (activeMilestones.TryGetValue (scope, out ev))
			{
				return ev;
			}
			return null;
		}

		public void LogMilestone(string scope)
		{
			UpdateUserAttributes ();
			// Also serves as the content request issued by MilestoneEvent.SendContentRequest;
			// props are always null.
			Upsight.recordMilestoneEvent (scope, null);
			DebugLogEvent ("Milestone", scope, null);
		}

		public void StartMilestone(string scope)
		{
			// [LTM][Retention] Is the player making progress within the game, based on key milestones.
			// (measured by success rate of fetching rich content)

			MilestoneEvent ev;
			// Unregistered scopes are ignored, and Start itself does nothing on a second call.
			if (activeMilestones.TryGetValue(scope, out ev))
			{
				ev.Start ();
			}
		}

		public bool IsContentReady(string scope)
		{
			MilestoneEvent ev;
			if (activeMilestones.TryGetValue (scope, out ev))
			{
				// False both for unregistered scopes and for registered ones whose content has not
				// arrived or has been reset.
				return ev.contentReady;
			}
			return false;
		}

		public void UpdateMilestone(float dt)
		{
			// Every registered milestone is stepped; ones not yet started return at once inside
			// Update.
			foreach (var ev in activeMilestones.Values)
			{
				ev.Update (dt);
			}
		}

		private void ResetMilestone(string scope)
		{
			MilestoneEvent ev;
			if (activeMilestones.TryGetValue(scope, out ev))
			{
				// Reset also sends a new content request immediately.
				ev.Reset ();
			}
		}

		private Dictionary<string, MilestoneEvent> activeMilestones = new Dictionary<string, MilestoneEvent>();

		private DebugLogging logger;
		public readonly bool debugLogging;

		public UserAttributes userAttribs { get; private set; }

		// private data
		internal class GooglePurchaseData
		{
			/// <summary>
			/// The store receipt is JSON with a Payload string that is itself JSON holding json and
			/// signature. Field names must match those keys for JsonUtility to fill them.
			/// </summary>
			[Serializable]
			private struct GooglePurchasePayload
			{
				public string json;
				public string signature;
			}

			[Serializable]
			private struct GooglePurchaseReceipt
			{
				public string Payload;
			}

			public string inAppPurchaseData;
			public string inAppDataSignature;

			public static GooglePurchaseData Parse(string receipt)
			{
				GooglePurchaseData data = null;
				try
				{
					// Any exception from either parse step is swallowed and Parse returns null,
					// which LogPurchase treats as failure.
					var unpackReceipt = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
					var unpackPayload = JsonUtility.FromJson<GooglePurchasePayload>(unpackReceipt.Payload);
					data = new GooglePurchaseData();
					data.inAppPurchaseData = unpackPayload.json;
					data.inAppDataSignature = unpackPayload.signature;
				}
				catch {}

				return data;
			}
		};

		// Common event tracking for stuff like milestones
		public class MilestoneEvent
		{
			public delegate void OnDirtyF ();
			public delegate bool OnUpdateMilestoneF (); // Return false to skip milestone logic (countdowns etc)

			/// <summary>
			/// Checked once per Update of an unpaused, started milestone; returning false skips the
			/// timers for that frame.
			/// </summary>
			public OnUpdateMilestoneF onUpdate;
			public OnDirtyF onDirty;

			public readonly string scope;

			public bool started { get; private set; }
			public bool paused { get; private set; }
			public bool contentReady { get; private set; }
			public int numRequestAttempts { get; private set; } // gets populated with how many requests were made until content was retrieved

			private const int kMaxRequestAttempts = 2; // how many times to try and request the content for this milestone before backing off
			private const float kResetAttemptsCooldown = 45.0f; // number of seconds before the repeated requests counter gets reset (on back-off)
			/// <summary>
			/// Minimum gap after a request before a not-available response may trigger another
			/// request.
			/// </summary>
			private const float kResendRequestCooldown = 4.0f;
			private const float kRequestExpireDuration = 20.0f; // duration to wait for content until assuming it wont execute

			private readonly AnalyticsWrapper wrapper;
			private readonly DebugLogging logger;

			private UTimerAlwaysActive requestExpiryTimer;
			private UTimerAlwaysActive resetAttemptsTimer;
			private UTimerAlwaysActive resendRequestCooldown;
			private UTimerAlwaysActive contentExpiryTimer;
			/// <summary>
			/// Holds all four timers so Pause and Resume can freeze and unfreeze them together.
			/// </summary>
			private UTimerGroup timerGroup;

			public bool dirty = false; // useful for external code - if true, call GetMilestone

			/// <summary>
			/// All timers are one-shot; content expiry length comes from milestone_expiry_timeout.
			/// The event starts paused and unstarted, so no request is sent until Start.
			/// </summary>
			public MilestoneEvent(AnalyticsWrapper wrapper, DebugLogging logger, string scope)
			{
				this.wrapper = wrapper;
				this.logger = logger;
				this.scope = scope;

				// Request behaviour
				timerGroup = new UTimerGroup ();
				requestExpiryTimer = timerGroup.Add (new UTimerAlwaysActive (kRequestExpireDuration));
				requestExpiryTimer.onComplete = OnMilestoneRequestExpired;
				requestExpiryTimer.autoLoop = false;

				resetAttemptsTimer = timerGroup.Add(new UTimerAlwaysActive(kResetAttemptsCooldown));
				resetAttemptsTimer.onComplete = OnResetAttemptsComplete;
				resetAttemptsTimer.autoLoop = false;

				resendRequestCooldown = timerGroup.Add(new UTimerAlwaysActive(kResendRequestCooldown));
				resendRequestCooldown.autoLoop = false;

				// Expiration behaviour
				contentExpiryTimer = timerGroup.Add(new UTimerAlwaysActive(Analytics.config.GetFloat("milestone_expiry_timeout")));
				contentExpiryTimer.onComplete = OnMilestoneContentExpired;
				contentExpiryTimer.autoLoop = false;

				paused = true;
				logger.Log(string.Format("registered milestone for scope {0}", scope));
			}

			/// <summary>
			/// Safe to call repeatedly; only the first call subscribes to the SDK content events
			/// and sends the first request through Reset.
			/// </summary>
			public void Start()
			{
				if (started)
				{
					return;
				}

				started = true;

				// Register callbacks
				UpsightManager.onContentAvailableEvent += OnContentAvailable;
				UpsightManager.onContentNotAvailableEvent += OnContentNotAvailable;

				logger.Log (string.Format ("started (activated) milestone for scope {0}", scope));
				Reset ();
			}

			public void Pause()
			{
				paused = true;
				timerGroup.paused = true;
				// Marking dirty lets onDirty fire on the next Update even while paused, because
				// the dirty check comes before the paused check.
				dirty = true;
				logger.Log ("Paused content for " + scope);
			}

			public void Resume()
			{
				paused = false;
				timerGroup.paused = false;
				dirty = true;
				logger.Log ("Resumed content for " + scope);
			}

			/// <summary>
			/// Clears attempts and readiness, unpauses, cancels any back-off and sends a request at
			/// once. It is called from Start, after a billboard dismiss, when the back-off ends and
			/// when content expires.
			/// </summary>
			public void Reset()
			{
				numRequestAttempts = 0;
				contentReady = false;
				paused = false;
				dirty = true;

				resetAttemptsTimer.Stop ();

				SendContentRequest ();
			}

			public void Update(float dt)
			{
				if (!started)
				{
					return;
				}

				// Dirty dispatch runs before the paused and onUpdate checks, so state changes are
				// always reported.
				if (dirty)
				{
					if (onDirty != null)
					{
						onDirty ();
					}
					dirty = false;
				}

				if (paused)
				{
					return;
				}

				if (onUpdate != null && !onUpdate())
				{
					return;
				}

				timerGroup.Step (dt);
			}

			/// <summary>
			/// With kMaxRequestAttempts 2, calls one and two send requests. A third call starts the
			/// 45s back-off, only if it is not already running, and returns false. When the
			/// back-off completes, Reset zeroes the count and sends again.
			/// </summary>
			private bool SendContentRequest()
			{
				// Reached max request attempts, start timeout to reset the attempts counter
				if (numRequestAttempts >= kMaxRequestAttempts)
				{
					// Hit the backoff
					if (!resetAttemptsTimer.isRunning())
					{
						resetAttemptsTimer.Restart ();
						logger.Log(string.Format("Max request attempts hit for milestone {0}. Resetting in {1}s", scope, resetAttemptsTimer.duration));
					}
					return false;
				}

				if (numRequestAttempts > 0)
				{
					logger.Log(string.Format("Milestone {0} content is not ready. Attempt {1}/{2}", scope, numRequestAttempts, kMaxRequestAttempts));
				}

				// Send (or retry) the milestone again
				numRequestAttempts++;

				// Start the expiry timer
				requestExpiryTimer.Restart ();
				resendRequestCooldown.Restart ();
				// Drops any resend deferred by OnContentNotAvailable, so one response cannot cause
				// two requests.
				resendRequestCooldown.onComplete = null;
				// Content is being requested again, so any running expiry countdown is stopped.
				contentExpiryTimer.Stop ();

				// Send the request
				wrapper.LogMilestone(scope);
				dirty = true;

				return true;
			}

			private void OnResetAttemptsComplete()
			{
				logger.Log(string.Format("Resetting milestone {0} content attempts", scope));
				Reset ();
			}

			private void OnMilestoneRequestExpired()
			{
				logger.Log(string.Format("Content available callback expired for scope {0}", scope));

				// Re-send the content requets
				SendContentRequest();
			}

			/// <summary>
			/// Every MilestoneEvent subscribes to the same SDK event, so responses for other scopes
			/// are ignored here.
			/// </summary>
			private void OnContentAvailable(string contentScope, Dictionary<string, string> props)
			{
				// Check scopes (multiple instead of one big event dispatcher)
				if (scope != contentScope)
				{
					return;
				}

				logger.Log(string.Format("Milestone {0} content is ready", scope));
				contentReady = true;
				dirty = true;

				// Starts the expiry countdown and stops the request expiry, so no retry fires
				// while content is ready.
				contentExpiryTimer.Restart ();
				requestExpiryTimer.Stop ();
			}

			private void OnContentNotAvailable(string contentScope, Dictionary<string, string> props)
			{
				// Check scopes (multiple instead of one big event dispatcher)
				if (scope != contentScope)
				{
					return;
				}

				// Example: not-available 1s after a request defers the resend until the 4s
				// cooldown completes, which only happens while the timers are being stepped.
				requestExpiryTimer.Stop ();
				if (!resendRequestCooldown.isComplete())
				{
					resendRequestCooldown.onComplete = () =>
					{
						SendContentRequest ();
					};
					return;
				}

				SendContentRequest ();
			}

			private void OnMilestoneContentExpired()
			{
				// A configured expiry of 0 or less means content never expires, so no reset
				// happens.
				if (contentExpiryTimer.duration <= 0.0f)
				{
					// Dont care about expiry
					return;
				}

				logger.Log(string.Format("Milestone {0} expired after {1}s, resending...", scope, contentExpiryTimer.duration));
				Reset ();
			}
		}

		public static class Util
		{
			public static long UnixSecondsNow()
			{
				// Whole seconds since 1970-01-01, truncated; callers cast the result to int.
				return (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
			}

			public static int IncrementPrefsInt(string key)
			{
				// A missing key reads as 0, so the first increment stores 1; the new value is
				// returned, and PlayerPrefs.Save is not called.
				int value = PlayerPrefs.GetInt(key) + 1;
				PlayerPrefs.SetInt(key, value);
				return value;
			}
		};
	}
}

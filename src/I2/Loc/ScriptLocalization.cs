/*
 * Gives typed, compile-time names to translation terms. Each nested static class holds one term
 * category, and each property reads its term through Get on every access. The Get overloads fill
 * in defaults and chain down to a single LocalizationManager.GetTermTranslation call, so a read
 * always uses the language and right-to-left setting current at that moment. Nothing is cached,
 * and no parameters are substituted into the returned text.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
        /// <summary>
        /// Reading Unavailable runs Get("Ads/Unavailable"), which becomes Get("Ads/Unavailable",
        /// LocalizationManager.IsRight2Left, 0, false).
        /// </summary>
        public static class Ads
        {
            public static string Unavailable { get { return Get("Ads/Unavailable"); } }
        }

        /// <summary>
        /// Each property reads "Character/" plus its own name; for example, ChocChipLikes reads
        /// "Character/ChocChipLikes". The property name and the term key are typed separately, so
        /// editing one never changes the other, and both must match the stored term.
        /// </summary>
        public static class Character
        {
            public static string Bakery { get { return Get("Character/Bakery"); } }
            public static string Bling { get { return Get("Character/Bling"); } }
            public static string BuddyBuggy { get { return Get("Character/BuddyBuggy"); } }
            public static string BumperBakery { get { return Get("Character/BumperBakery"); } }
            public static string Candy { get { return Get("Character/Candy"); } }
            public static string CandyCombo { get { return Get("Character/CandyCombo"); } }
            public static string ChocChipFeatures { get { return Get("Character/ChocChipFeatures"); } }
            public static string ChocChipLikes { get { return Get("Character/ChocChipLikes"); } }
            public static string ConvertibleCuties { get { return Get("Character/ConvertibleCuties"); } }
            public static string CupcakeFeatures { get { return Get("Character/CupcakeFeatures"); } }
            public static string CupcakeLikes { get { return Get("Character/CupcakeLikes"); } }
            public static string DonutExpressFeatures { get { return Get("Character/DonutExpressFeatures"); } }
            public static string DonutExpressLikes { get { return Get("Character/DonutExpressLikes"); } }
            public static string Exclusive { get { return Get("Character/Exclusive"); } }
            public static string FastNFruity { get { return Get("Character/FastNFruity"); } }
            public static string FreezyRiders { get { return Get("Character/FreezyRiders"); } }
            public static string Frozen { get { return Get("Character/Frozen"); } }
            public static string Fruit { get { return Get("Character/Fruit"); } }
            public static string FunFoodVan { get { return Get("Character/FunFoodVan"); } }
            public static string Hero { get { return Get("Character/Hero"); } }
            public static string HotFood { get { return Get("Character/HotFood"); } }
            public static string LimitedEdition { get { return Get("Character/LimitedEdition"); } }
            public static string MaxLevel { get { return Get("Character/MaxLevel"); } }
            public static string MilkMooverFeatures { get { return Get("Character/MilkMooverFeatures"); } }
            public static string MilkMooverLikes { get { return Get("Character/MilkMooverLikes"); } }
            public static string MotorMelonFeatures { get { return Get("Character/MotorMelonFeatures"); } }
            public static string MotorMelonLikes { get { return Get("Character/MotorMelonLikes"); } }
            public static string PeelyAppleFeatures { get { return Get("Character/PeelyAppleFeatures"); } }
            public static string PeelyApplyLikes { get { return Get("Character/PeelyApplyLikes"); } }
            public static string Soda { get { return Get("Character/Soda"); } }
            public static string SpeedySUV { get { return Get("Character/SpeedySUV"); } }
        }

        /// <summary>
        /// OK and Okay are separate terms and can translate differently. Title here reads
        /// "General/Title" and is independent of Notifications_Prompt.Title.
        /// </summary>
        public static class General
        {
            public static string Cancel { get { return Get("General/Cancel"); } }
            public static string Coin { get { return Get("General/Coin"); } }
            public static string No { get { return Get("General/No"); } }
            public static string OK { get { return Get("General/OK"); } }
            public static string Okay { get { return Get("General/Okay"); } }
            public static string Retry { get { return Get("General/Retry"); } }
            public static string Settings { get { return Get("General/Settings"); } }
            public static string Title { get { return Get("General/Title"); } }
            public static string Yes { get { return Get("General/Yes"); } }
        }

        /// <summary>
        /// A deeper term path becomes one class whose name joins the segments with an underscore. A
        /// key that starts with a digit gets a leading underscore so it is a valid identifier; for
        /// example, _1HourAbbreviated reads "General/Time/1HourAbbreviated".
        /// </summary>
        public static class General_Time
        {
            public static string _1HourAbbreviated { get { return Get("General/Time/1HourAbbreviated"); } }
            public static string _2HoursAbbreviated { get { return Get("General/Time/2HoursAbbreviated"); } }
            public static string HourPlural { get { return Get("General/Time/HourPlural"); } }
            public static string Minutes { get { return Get("General/Time/Minutes"); } }
            public static string Seconds { get { return Get("General/Time/Seconds"); } }
        }

        /// <summary>
        /// These return the translation exactly as GetTermTranslation gives it. Unlike
        /// LocalizedString.ToString, Get never calls ApplyLocalizationParams, so any parameter
        /// placeholders in these texts stay unfilled.
        /// </summary>
        public static class IAP
        {
            public static string PaymentDeclined { get { return Get("IAP/PaymentDeclined"); } }
            public static string PleaseWait { get { return Get("IAP/PleaseWait"); } }
            public static string ProcessingPurchase { get { return Get("IAP/ProcessingPurchase"); } }
            public static string PurchaseError { get { return Get("IAP/PurchaseError"); } }
            public static string PurchaseErrorDescription { get { return Get("IAP/PurchaseErrorDescription"); } }
            public static string PurchasingUnavailable { get { return Get("IAP/PurchasingUnavailable"); } }
            public static string RestorePurchasesError { get { return Get("IAP/RestorePurchasesError"); } }
            public static string RestorePurchasesNone { get { return Get("IAP/RestorePurchasesNone"); } }
            public static string RestorePurchasesSuccess { get { return Get("IAP/RestorePurchasesSuccess"); } }
            public static string RestoringPurchases { get { return Get("IAP/RestoringPurchases"); } }
            public static string Success { get { return Get("IAP/Success"); } }
            public static string TransactionCancelled { get { return Get("IAP/TransactionCancelled"); } }
        }

        /// <summary>
        /// Terms under "Notifications/Prompt/" live in the separate Notifications_Prompt class
        /// rather than in a class nested here.
        /// </summary>
        public static class Notifications
        {
            public static string FreeGift { get { return Get("Notifications/FreeGift"); } }
            public static string RetentionDay3 { get { return Get("Notifications/RetentionDay3"); } }
            public static string RetentionDay7 { get { return Get("Notifications/RetentionDay7"); } }
        }

        /// <summary>
        /// The class name encodes the two-level path "Notifications/Prompt/". Both segments and the
        /// leaf must match the stored term exactly, since the string is passed on unchanged.
        /// </summary>
        public static class Notifications_Prompt
        {
            public static string Message { get { return Get("Notifications/Prompt/Message"); } }
            public static string Title { get { return Get("Notifications/Prompt/Title"); } }
        }

        /// <summary>
        /// Each power-up has two independent terms: its name, and its name plus "Description".
        /// Reading one never loads the other, and either can be missing on its own.
        /// </summary>
        public static class Powerups_Active
        {
            public static string BeepBeep { get { return Get("Powerups/Active/BeepBeep"); } }
            public static string BeepBeepDescription { get { return Get("Powerups/Active/BeepBeepDescription"); } }
            public static string DanceParty { get { return Get("Powerups/Active/DanceParty"); } }
            public static string DancePartyDescription { get { return Get("Powerups/Active/DancePartyDescription"); } }
            public static string DoubleDots { get { return Get("Powerups/Active/DoubleDots"); } }
            public static string DoubleDotsDescription { get { return Get("Powerups/Active/DoubleDotsDescription"); } }
            public static string Invisibility { get { return Get("Powerups/Active/Invisibility"); } }
            public static string InvisibilityDescription { get { return Get("Powerups/Active/InvisibilityDescription"); } }
            public static string Magnet { get { return Get("Powerups/Active/Magnet"); } }
            public static string MagnetDescription { get { return Get("Powerups/Active/MagnetDescription"); } }
            public static string SnowDay { get { return Get("Powerups/Active/SnowDay"); } }
            public static string SnowDayDescription { get { return Get("Powerups/Active/SnowDayDescription"); } }
            public static string Spring { get { return Get("Powerups/Active/Spring"); } }
            public static string SpringDescription { get { return Get("Powerups/Active/SpringDescription"); } }
            public static string StreetSweeper { get { return Get("Powerups/Active/StreetSweeper"); } }
            public static string StreetSweeperDescription { get { return Get("Powerups/Active/StreetSweeperDescription"); } }
        }

        /// <summary>
        /// Strings returned here are snapshots. A caller that stores ScoreBooster and keeps showing
        /// it will not update after a language change; the property has to be read again.
        /// </summary>
        public static class Powerups_Passive
        {
            public static string ExtraPowerups { get { return Get("Powerups/Passive/ExtraPowerups"); } }
            public static string ExtraPowerupsDescription { get { return Get("Powerups/Passive/ExtraPowerupsDescription"); } }
            public static string MoreCoins { get { return Get("Powerups/Passive/MoreCoins"); } }
            public static string MoreCoinsDescription { get { return Get("Powerups/Passive/MoreCoinsDescription"); } }
            public static string PowerupBoost { get { return Get("Powerups/Passive/PowerupBoost"); } }
            public static string PowerupBoostDescription { get { return Get("Powerups/Passive/PowerupBoostDescription"); } }
            public static string ScoreBooster { get { return Get("Powerups/Passive/ScoreBooster"); } }
            public static string ScoreBoosterDescription { get { return Get("Powerups/Passive/ScoreBoosterDescription"); } }
            public static string SpecialCoins { get { return Get("Powerups/Passive/SpecialCoins"); } }
            public static string SpecialCoinsDescription { get { return Get("Powerups/Passive/SpecialCoinsDescription"); } }
            public static string SuperDots { get { return Get("Powerups/Passive/SuperDots"); } }
            public static string SuperDotsDescription { get { return Get("Powerups/Passive/SuperDotsDescription"); } }
        }

        /// <summary>
        /// Hour, HourMinute and Minute come back as plain translated text. This class inserts no
        /// time values into them, whatever the text refers to.
        /// </summary>
        public static class Reward_Time
        {
            public static string Hour { get { return Get("Reward/Time/Hour"); } }
            public static string HourMinute { get { return Get("Reward/Time/HourMinute"); } }
            public static string Minute { get { return Get("Reward/Time/Minute"); } }
        }

        /// <summary>
        /// When a right-to-left language is current, IsRight2Left is true at read time, so these
        /// strings come back with the right-to-left fix requested and a line length of 0.
        /// </summary>
        public static class SettingsPanel
        {
            public static string CustomerSupportButton { get { return Get("SettingsPanel/CustomerSupportButton"); } }
            public static string CustomerSupportDescription { get { return Get("SettingsPanel/CustomerSupportDescription"); } }
            public static string IAPButton { get { return Get("SettingsPanel/IAPButton"); } }
            public static string IAPDescription { get { return Get("SettingsPanel/IAPDescription"); } }
            public static string PrivacyPolicyButton { get { return Get("SettingsPanel/PrivacyPolicyButton"); } }
            public static string PrivacyPolicyDescription { get { return Get("SettingsPanel/PrivacyPolicyDescription"); } }
            public static string RestorePurchases { get { return Get("SettingsPanel/RestorePurchases"); } }
            public static string TermsOfService { get { return Get("SettingsPanel/TermsOfService"); } }
            public static string TermsOfServiceDescription { get { return Get("SettingsPanel/TermsOfServiceDescription"); } }
        }



		/// <summary>
		/// The default entry used by every property. The right-to-left fix follows
		/// LocalizationManager.IsRight2Left as it stands at this call, max line length is 0 and
		/// ignoreNumbers is false.
		/// </summary>
		public static string Get (string Term)
		{
			return Get (Term, LocalizationManager.IsRight2Left, 0, false);
		}
		/// <summary>
		/// The caller chooses the fix; the line length falls back to 0 and, through the next
		/// overload, ignoreNumbers falls back to false.
		/// </summary>
		public static string Get (string Term, bool FixForRTL)
		{
			return Get(Term, FixForRTL, 0);
		}
		/// <summary>
		/// Adds only the line length. ignoreNumbers stays false here, unlike LocalizedString, whose
		/// default passes true.
		/// </summary>
		public static string Get (string Term, bool FixForRTL, int maxLineLengthForRTL )
		{
			return Get(Term, FixForRTL, maxLineLengthForRTL, false);
		}
		/// <summary>
		/// The only overload that does the work: every other Get ends here and passes all four
		/// values straight to GetTermTranslation. For example, Get("General/Yes", true, 20) arrives
		/// as ("General/Yes", true, 20, false).
		/// </summary>
		public static string Get (string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
		{
			return LocalizationManager.GetTermTranslation( Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers );
		}
	}


}

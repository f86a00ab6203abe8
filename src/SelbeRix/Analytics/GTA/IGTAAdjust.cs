namespace SelbeRix.Analytics.GTA
{
    /// <summary>The Adjust attribution client GTAAdjustService loads by name (SelbeRix.External.GTAAdjust).</summary>
    public interface IGTAAdjust
    {
        /// <summary>
        /// Sends nothing until the app config holds an Adjust app token.
        /// </summary>
        void Init();

        /// <summary>
        /// The price is passed as text; GTAAdjust parses it and uses 0 when parsing fails.
        /// </summary>
        void LogIAPEnd(string IAPPrice);

        void LogEngagedLd0();

        void LogEngagedTh24();
    }
}

namespace Calberix.GameSettings
{
    /// <summary>
    /// One control on the settings screen, found by ID through OptionComponentHandler.
    /// </summary>
    public interface IOptionComponent
    {
        string ID { get; }

        /// <summary>
        /// The boxed value of the control: an int, a bool or a float, depending on the control.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Video settings are applied on trial and confirmed through SaveSettingDialog.
        /// </summary>
        bool IsVideoSetting { get; }

        /// <summary>
        /// Set by a user edit, cleared after settings are loaded or saved.
        /// </summary>
        bool IsMadeChange { get; set; }

        /// <summary>
        /// Shows a stored value without counting it as a user edit.
        /// </summary>
        void SetValue(object value);
    }
}

namespace Framework.Logging
{
    using System.Configuration;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.CodeDom.Compiler;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        #region Constructor

        public Settings()
        {
           PropertyChanged += LoggingSettings_PropertyChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the PropertyChanged event of the LoggingSettings control.        
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void LoggingSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LoggingSettingCache.ComponentName = ComponentName;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the default.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        #endregion

        #region Fields

        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

        #endregion
        #region ComponentName [Property]
        /// <summary>
        /// Get the current value of the ComponentName property.
        /// </summary>
        [ApplicationScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string ComponentName
        {
            get
            {
                return ((string)(this["ComponentName"]));
            }
        }
        #endregion


    }
} 

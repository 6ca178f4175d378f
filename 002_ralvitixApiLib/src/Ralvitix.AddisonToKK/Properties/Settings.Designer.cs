namespace Ralvitix.AddisonToKK.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.logservice.example")]
        public string RalvitixApiUrlProduction {
            get {
                return ((string)(this["RalvitixApiUrlProduction"]));
            }
            set {
                this["RalvitixApiUrlProduction"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://localhost:7078")]
        public string RalvitixApiUrlDevelopment {
            get {
                return ((string)(this["RalvitixApiUrlDevelopment"]));
            }
            set {
                this["RalvitixApiUrlDevelopment"] = value;
            }
        }
    }
}

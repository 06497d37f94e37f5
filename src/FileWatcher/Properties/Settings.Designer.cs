namespace FileWatcher.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int AddMenuUpperVerticalSpacing {
            get {
                return ((int)(this["AddMenuUpperVerticalSpacing"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("170")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double FilterInputWidth {
            get {
                return ((double)(this["FilterInputWidth"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double BackstagePageIndent {
            get {
                return ((double)(this["BackstagePageIndent"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("26")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double FolderInputHeight {
            get {
                return ((double)(this["FolderInputHeight"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double InterControlSpacing {
            get {
                return ((double)(this["InterControlSpacing"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double SideIndent {
            get {
                return ((double)(this["SideIndent"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("FileWatcher.json")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ConfigurationFileName {
            get {
                return ((string)(this["ConfigurationFileName"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("File Watcher")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ConfigurationDirectoryName {
            get {
                return ((string)(this["ConfigurationDirectoryName"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("f1dc1e86-5ff4-4c1a-a1d2-87df298aeddc")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Guid SingleInstanceMutexName {
            get {
                return ((global::System.Guid)(this["SingleInstanceMutexName"]));
            }
        }
    }
}

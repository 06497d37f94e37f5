namespace FileWatcher.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FileWatcher.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher has not been started, callbacks are not set yet..
        /// </summary>
        internal static string CallbacksNotSetOnContinue {
            get {
                return ResourceManager.GetString("CallbacksNotSetOnContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher has not been started, callbacks are not set yet..
        /// </summary>
        internal static string CallbacksNotSetOnPause {
            get {
                return ResourceManager.GetString("CallbacksNotSetOnPause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher entry config error: action affects watched directory.
        /// </summary>
        internal static string ConfigActionAffectsWatchedDir {
            get {
                return ResourceManager.GetString("ConfigActionAffectsWatchedDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Config parsing error: invalid action provided.
        /// </summary>
        internal static string ConfigInvalidAction {
            get {
                return ResourceManager.GetString("ConfigInvalidAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Config parsing error: invalid storage engine provided.
        /// </summary>
        internal static string ConfigInvalidStorageEngine {
            get {
                return ResourceManager.GetString("ConfigInvalidStorageEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher entry config error: invalid target provided.
        /// </summary>
        internal static string ConfigInvalidTarget {
            get {
                return ResourceManager.GetString("ConfigInvalidTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher entry config error: actions collection is empty.
        /// </summary>
        internal static string ConfigNoActions {
            get {
                return ResourceManager.GetString("ConfigNoActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher entry config error: no events have been chosen to track.
        /// </summary>
        internal static string ConfigNoEvents {
            get {
                return ResourceManager.GetString("ConfigNoEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy action check failed: path does not exist.
        /// </summary>
        internal static string CopyActionPathDoesNotExist {
            get {
                return ResourceManager.GetString("CopyActionPathDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy action check failed: path is null.
        /// </summary>
        internal static string CopyActionPathIsNull {
            get {
                return ResourceManager.GetString("CopyActionPathIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на to.
        /// </summary>
        internal static string CopyTo {
            get {
                return ResourceManager.GetString("CopyTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Underlying File System Watcher exception has been thrown.
        /// </summary>
        internal static string FileSystemWatcherException {
            get {
                return ResourceManager.GetString("FileSystemWatcherException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown change of watched directory.
        /// </summary>
        internal static string FileSystemWatcherUnknownChangeType {
            get {
                return ResourceManager.GetString("FileSystemWatcherUnknownChangeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Move action check failed: path does not exist.
        /// </summary>
        internal static string MoveActionPathDoesNotExist {
            get {
                return ResourceManager.GetString("MoveActionPathDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Move action check failed: path is null.
        /// </summary>
        internal static string MoveActionPathIsNull {
            get {
                return ResourceManager.GetString("MoveActionPathIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на to.
        /// </summary>
        internal static string MoveTo {
            get {
                return ResourceManager.GetString("MoveTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This can probably be a bug..
        /// </summary>
        internal static string ProbablyABug {
            get {
                return ResourceManager.GetString("ProbablyABug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to Copy.
        /// </summary>
        internal static string UnableToCopy {
            get {
                return ResourceManager.GetString("UnableToCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to Move.
        /// </summary>
        internal static string UnableToMove {
            get {
                return ResourceManager.GetString("UnableToMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую наAin in config, but not in watcher storage. This can probably be a bug..
        /// </summary>
        internal static string WatcherEntryNotExistOnContinue {
            get {
                return ResourceManager.GetString("WatcherEntryNotExistOnContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher has not been started, and does not exist in storage..
        /// </summary>
        internal static string WatcherEntryNotExistOnPause {
            get {
                return ResourceManager.GetString("WatcherEntryNotExistOnPause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Watcher has not been started, and does not exist in storage..
        /// </summary>
        internal static string WatcherEntryNotExistOnRemove {
            get {
                return ResourceManager.GetString("WatcherEntryNotExistOnRemove", resourceCulture);
            }
        }
    }
}

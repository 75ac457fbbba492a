using System.ComponentModel;
using System.Runtime.CompilerServices;
using I18NPortable;

namespace ObteVan.ViewModels {
    /// <summary>
    /// Base of the view models: change notification, busy state, page title and strings
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        // Properties
        private bool isBusy;
        public bool IsBusy {
            get => isBusy;
            set {
                isBusy = value;
                OnPropertyChanged();
            }
        }
        private string title;
        public string Title {
            get => title;
            set {
                title = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Strings of the current language; C# reads Strings["key"], XAML binds Strings[key].
        /// </summary>
        public I18N Strings => I18N.Current;

        /// <summary>
        /// Raises PropertyChanged for the calling property, or for the name given.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

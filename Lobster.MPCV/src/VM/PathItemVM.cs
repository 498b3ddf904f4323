/*
 * Wraps a path item model for binding. It forwards the model's Icon and Pathname changes and turns
 * Filename changes into DisplayName notifications, since DisplayName reads the model's ItemName.
 * The icon is converted into a WPF image once per icon object and cached until the model returns a
 * different one. Selection and background colour are view state kept here. The background colour
 * is guarded by a lock so it can be set from other threads.
 */
namespace Lobster.MPCV.VM {
    using System.Windows.Media;
    using Lobster.Components.Collections;
    using Lobster.FolderBrowser;

    public class PathItemVM : Lobster.Components.ChangeNotifyingObject {
        public PathItemVM(IPathItemModel model) {
            this.Model = model;
            model.PropertyChanged += model_PropertyChanged;
            // SynchronizationContext.Current is null when the creating thread has no context
            // installed.
            SynchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            switch(e.PropertyName) {
                // A Filename change is taken as a change of the item name shown through
                // DisplayName.
                case "Filename": // Piggyback on Filename
                    OnPropertyChanged("DisplayName");
                    break;
                case "Icon":
                case "Pathname":
                    OnPropertyChanged(e.PropertyName);
                    break;
                default:
                    break;
            }
        }

        private IPathItemModel model;
        public IPathItemModel Model {
            get {
                return model;
                }

            set {
                if (model != value) {
                    model = value;
                    OnPropertyChanged("Model");
                }
            }
        }

        public string DisplayName {
            get {
                return Model.ItemName;
            }
        }

        public string Pathname {
            get {
                return Model.Pathname;
            }
        }

        private System.Drawing.Icon lastIcon = null;
        private ImageSource image = null;
        public ImageSource Icon {
            get {
                var curIcon = Model.Icon;
                if(curIcon == null) return null;
                else if((image != null) && (curIcon == lastIcon)) return image;
                else {
                    lastIcon = curIcon;
                    // Int32Rect.Empty converts the whole icon.
                    image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(curIcon.Handle,
                        System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                    return image;
                }
            }
        }

        private bool isSelected = false;
        public bool IsSelected {
            get {
                return isSelected;
            }

            set {
                if (isSelected != value) {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private Color backgroundColor;
        private object backgroundColorLocker = new object();
        public Color BackgroundColor {
            get {
                lock (backgroundColorLocker) {
                    return backgroundColor;
                }
            }

            set {
                lock (backgroundColorLocker) {
                    if (backgroundColor == value) {
                        // Setting the same colour returns without raising a notification.
                        return;
                    }

                    backgroundColor = value;
                }

                // The notification is raised after the lock is released, so handlers never run
                // while it is held.
                OnPropertyChanged("BackgroundColor");
            }
        }
    }
}

/*
 * Base view model with a display name that raises a DisplayName change notification only when the
 * value differs, plus an empty virtual Dispose.
 */
using System;
using System.Xml.Serialization;
using Lobster.Components;

namespace Lobster.MVVM
{
    public class UIElementVM : ChangeNotifyingObject, IDisposable
    {
        private string displayName;
        [XmlAttribute]
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                if (value != displayName)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// The constructor writes the field directly, so the initial name raises no notification.
        /// </summary>
        public UIElementVM(String displayName)
        {
            this.displayName = displayName;
        }

        public virtual void Dispose()
        {
        }
    }
}

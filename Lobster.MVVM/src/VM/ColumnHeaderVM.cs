using System.Windows;

namespace Lobster.MVVM.VM
    {
    /// <summary>
    /// ColumnHeader model.
    /// </summary>
    public class ColumnHeaderVM : UIElementVM
        {
        /// <summary>
        /// This lists the kinds of data a column can display.
        /// </summary>
        public enum Type { Standard, MemSize, SignsGroup };

        /// <summary>
        /// Kind of the item
        /// </summary>
        public Type ItemType
            {
            get;
            set;
            }

        /// <summary>
        /// If drawing as an icon, iconProperty denotes, which property should we display.
        /// If displaying as text, then it's ignored.
        /// </summary>
        public string IconProperty
            {
            get;
            set;
            }

        public string SourceProperty
            {
            get;
            set;
            }

        public string SortDescription
            {
            get;
            set;
            }

        /// <summary>
        /// The display name is fixed; Enabled starts true and raises a notification.
        /// </summary>
        public ColumnHeaderVM()
            : base("ColumnHeaderVM")
            {
            Enabled = true;
            }

        bool enabled;
        public bool Enabled
            {
            get
                {
                return enabled;
                }
            set
                {
                // A notification is raised only when the value actually changes.
                if (enabled != value)
                    {
                    enabled = value;
                    OnPropertyChanged("Enabled");
                    }
                }
            }
        }
    }

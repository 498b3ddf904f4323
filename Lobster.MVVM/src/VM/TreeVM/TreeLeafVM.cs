namespace Lobster.MVVM.VM.TreeVM
    {
    //
    // Liść w drzewie modułów. Nie może posiadać dzieci.
    //
    class TreeLeafVM : TreeNodeVM, ITreeLeafVM
        {
        /// <summary>
        /// A leaf never sets SubItems, so it stays null and the tree walks skip it.
        /// </summary>
        public TreeLeafVM(Manager manager, object item, string displayNameProperty)
            : base(manager, item, displayNameProperty)
            {
            }
        }
    }

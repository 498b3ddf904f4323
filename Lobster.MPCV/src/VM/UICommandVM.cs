/*
 * View model for a user-configurable command entry that holds a command string, the ID of the
 * folder browser command type that runs it, target path item IDs, a level and a condition.
 * Execution resolves tokens in the command string through an optional CommandTokenReplacer. It
 * then passes the result to each command in the global configuration whose NameID matches
 * CommandTypeID. Targets are added through a combo-box entry and removed by a delete command,
 * while SelectablePathItemIDs lists path items that are not yet targets. The configuration is
 * always reached through MainWindowVM.Get().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lobster.FolderBrowser;
using Lobster.FolderBrowser.Bookmarks;
using Lobster.MPCV.Util;
using Lobster.MVVM;
using Lobster.MPCV.VM;
using Lobster.FolderBrowser.Commands;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Lobster.MPCV.VM
{
	public class UICommandVM : UIElementVM,ICloneable
	{
        /// <summary>
        /// Chains to the parameterless constructor first, so Level and the commands exist before
        /// Type is set.
        /// </summary>
        public UICommandVM(UICommandType commandType)
			: this()
		{
			this.Type = commandType;
		}

		public UICommandVM() : base("")
		{
			// Every new entry starts at level 3.
			Level = 3;
			Execute = new Lobster.MVVM.DelegateCommand(
				o => { OnExecuteCommand();},
				o => { return CanExecuteCommand(); });
			CommandTargetIDs = new ObservableCollection<string>();
			DeleteCurrentLBCommandTarget = new Lobster.MVVM.DelegateCommand(
				o => { OnDeleteCurrentLBCommandTarget(); },
				o => { return CanDeleteCurrentLBCommandTarget(); });
		}

        public UICommandType Type { get; set; }
        [XmlIgnore]
        public ICommand Execute { get; private set; }
        [XmlIgnore]
        public Lobster.MPCV.Util.CommandTokenReplacer TokenReplacer { get; set; }

        private void OnExecuteCommand()
        {
            string command = Command;
            if (TokenReplacer != null)
            {
                // A failed token replacement cancels execution; on success, command holds the
                // resolved text.
                if (!TokenReplacer.ReplaceVars(ref command, this))
                    return;
            }
            
			// Every matching command runs, not just the first, and each receives the same resolved
			// string.
			foreach(IFolderBrowserCommand cmd in MainWindowVM.Get().FolderBrowserGlobalConfiguration.Commands)
			{
				if (cmd.NameID == CommandTypeID)
					cmd.Execute(command, MainWindowVM.Get().FolderBrowserGlobalConfiguration);
			}
        }

        /// <summary>
        /// Without a TokenReplacer the command is never executable; with one, the replacer is
        /// refreshed and a trial replacement decides, and the resolved string is discarded.
        /// </summary>
        private bool CanExecuteCommand()
        {
            string command = Command;
            if (TokenReplacer != null)
            {
                TokenReplacer.Update();
                if (!TokenReplacer.ReplaceVars(ref command, this))
                    return false;
                return true;
            }
            return false;
        }

		private string command = "";
		public string Command
		{
			get { return command; }
			set { if (command != value) { command = value; OnPropertyChanged("Command"); } }
		}

        private string commandTypeID;
        public string CommandTypeID
        {
            get { return commandTypeID; }
            set { if (commandTypeID != value) { commandTypeID = value; OnPropertyChanged("CommandTypeID"); } }
        }

		/// <summary>
		/// Returns the configuration's live command list, not a copy.
		/// </summary>
		public IList<IFolderBrowserCommand> AllCommands
		{
			get { return MainWindowVM.Get().FolderBrowserGlobalConfiguration.Commands; }
		}

		public ObservableCollection<string> CommandTargetIDs { get; set; }
        private string comboBoxCommandTargetID;
		[XmlIgnore]
        public string ComboBoxCommandTargetID
        {
            get { return comboBoxCommandTargetID; }
			set
			{
				// Empty or null values are ignored. A picked ID is added to CommandTargetIDs only
				// once, then the field is reset to "" so the box shows empty again, and the
				// selectable list is recomputed.
				if (String.IsNullOrEmpty(value)) return;

				if (!CommandTargetIDs.Contains(value))
					CommandTargetIDs.Add(value);
				comboBoxCommandTargetID = "";
				UpdateSelectableCommands();
				OnPropertyChanged("ComboBoxCommandTargetID");
			}
        }

		private ObservableCollection<string> selectablePathItemIDs;
		/// <summary>
		/// The list is created lazily with a leading "" entry and then edited in place. Each path
		/// item ID is added while it is not a target and removed once it is; for example, after
		/// target "X" is added, the next refresh drops "X".
		/// </summary>
		private void UpdateSelectableCommands()
		{
			if (selectablePathItemIDs == null)
			{
				selectablePathItemIDs = new ObservableCollection<string>();
				selectablePathItemIDs.Add("");
			}

			foreach (IPathItemModel item in MainWindowVM.Get().FolderBrowserGlobalConfiguration.PathItems)
			{
				if (!CommandTargetIDs.Contains(item.NameID) && !selectablePathItemIDs.Contains(item.NameID))
					selectablePathItemIDs.Add(item.NameID);
				if (CommandTargetIDs.Contains(item.NameID) && selectablePathItemIDs.Contains(item.NameID))
					selectablePathItemIDs.Remove(item.NameID);
			}
		}

		[XmlIgnore]
		public ObservableCollection<string> SelectablePathItemIDs
		{
			// Each read refreshes the list first.
			get
			{
				UpdateSelectableCommands();
				return selectablePathItemIDs;
			}
		}

        [XmlIgnore]
        public string CurrentLBCommandTarget { get; set; }
        [XmlIgnore]
        public ICommand DeleteCurrentLBCommandTarget { get; private set; }

        /// <summary>
        /// Removes the highlighted target and refreshes, so its ID becomes selectable again.
        /// </summary>
        public void OnDeleteCurrentLBCommandTarget()
        {
            if (!CanDeleteCurrentLBCommandTarget()) return;
            CommandTargetIDs.Remove(CurrentLBCommandTarget);
			UpdateSelectableCommands();
        }

        public bool CanDeleteCurrentLBCommandTarget()
        {
            return !String.IsNullOrEmpty(CurrentLBCommandTarget);
        }

        private int level;
        public int Level
        {
            get { return level; }
            set
            {
                if (level != value)
                {
                    level = value;
                    OnPropertyChanged("Level");
                }
            }
        }

        private string condition;
        public string Condition
        {
            get { return condition; }
            set
            {
                if (condition != value)
                {
                    condition = value;
                    OnPropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// The clone shares the source's CommandTargetIDs collection and TokenReplacer by
        /// reference, so target edits on either one affect both; commandTypeID is written to the
        /// field directly and raises no change notification.
        /// </summary>
        public object Clone()
        {
            return new UICommandVM(this.Type)
            {
                Command = this.Command,
                commandTypeID = this.CommandTypeID,
                CommandTargetIDs = this.CommandTargetIDs,
                Condition = this.Condition,
                DisplayName = this.DisplayName,
                Level = this.Level,
                TokenReplacer = this.TokenReplacer
            };
        }

	}
}

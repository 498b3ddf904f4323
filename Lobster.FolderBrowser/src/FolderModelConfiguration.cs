/*
 * Holds the settings for folder models: show subfolders, show files and calculate folder sizes,
 * defaulting to true, true and false. Each setter raises PropertyChanged only when the value
 * actually changes. PathModelBridge rebuilds its active model on such a change while this
 * configuration is in use.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Lobster.Components;

namespace Lobster.FolderBrowser
{
    public class FolderModelConfiguration : PathModelConfigurationBase
    {
        Boolean showSubFolders;
        Boolean showFiles     ;
        Boolean calculateFolderSizes;


        public FolderModelConfiguration()
        {
            // The path model selector pairs a configuration with a creator by this exact type.
            CreatorType     = typeof(FolderModelCreator);
            ItemModelType   = typeof(FolderItemModelBase);
            ShowSubFolders = true;
            ShowFiles = true;
            CalculateFolderSizes = false;
        }

        public Boolean ShowSubFolders
        {
            get { return showSubFolders; }
            set
            {
                if (value == showSubFolders) return;
                showSubFolders = value;
                OnPropertyChanged("ShowSubFolders");
            }
        }

        public Boolean ShowFiles
        {
            get { return showFiles; }
            set
            {
                if (showFiles == value) return;
                showFiles = value;
                OnPropertyChanged("ShowFiles");
            }
        }

        public Boolean CalculateFolderSizes
        {
            get { return calculateFolderSizes; }
            set
            {
                if (calculateFolderSizes != value)
                {
                    calculateFolderSizes = value;
                    OnPropertyChanged("CalculateFolderSizes");
                }
            }
        }
    }
}

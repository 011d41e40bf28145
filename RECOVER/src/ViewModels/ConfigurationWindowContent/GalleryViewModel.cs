/*
 * Lists every .png in the commandsico resource folder as a gallery item named by its file name
 * without extension. The dialog closes through RequestClose with a result. Both commands go
 * through Close, which sets DialogResult before raising the event, so a listener can read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using RECOVER.Infrastructure;
using RECOVER.Models;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    /// <summary>
    /// Icon picker: the .png files of Resources\commandsico, where a saved configuration finds a
    /// button's icon again by its name.
    /// </summary>
    public class GalleryViewModel : ViewModelBase, ICloseableT
    {
        private GalleryItem _gallerySelectedItem;

        public GalleryViewModel()
        {
            var folder = GlobalVars.ResourceSourcePath + "\\commandsico\\";
            // For example, lamp.png gives the name lamp and the path folder plus lamp.png. The
            // list is read once here and never refreshed.
            GalleryItems = Directory.GetFiles(folder, "*.png")
                .Select(file => new GalleryItem { ImageName = Path.GetFileNameWithoutExtension(file), ImagePath = folder + Path.GetFileName(file) })
                .ToList();
            GalleryOk = new RelayCommand(param => Close(true));
            GalleryCancel = new RelayCommand(param => Close(false));
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public List<GalleryItem> GalleryItems { get; }

        public GalleryItem GallerySelectedItem
        {
            get { return _gallerySelectedItem; }
            set { _gallerySelectedItem = value; NotifyPropertyChanged("GallerySelectedItem"); }
        }

        public bool? DialogResult { get; private set; }

        public ICommand GalleryOk { get; }

        public ICommand GalleryCancel { get; }

        private void Close(bool result)
        {
            // OK counts as yes only when the selected item carries a path; Cancel always gives
            // false.
            DialogResult = result && GallerySelectedItem.ImagePath != null;
            RequestClose?.Invoke(this, new RequestCloseEventArgs(DialogResult.Value));
        }
    }
}

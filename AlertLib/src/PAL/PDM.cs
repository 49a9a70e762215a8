using System.ComponentModel;

namespace AlertLib.PAL
{
    /// <summary>
    /// A personal dosimeter: where it is, what it holds, and a change notice for its properties.
    /// </summary>
    public abstract class PDM : INotifyPropertyChanged
    {
        public abstract PDMState State { get; set; }

        public abstract IInfo Info { get; }

        public abstract ISettings Settings { get; }

        public abstract IDose Dose { get; }

        public abstract uint ID { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
    }
}

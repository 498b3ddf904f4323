namespace Lobster.MVVM
    {
    //
    // Pakuje serwisy dostarczane do VM.
    // Reprezentuje dopuszczony kontekst VM.
    //
    public class VMServicePack
        {

        /// <summary>
        /// Either service can be null until it is assigned.
        /// </summary>
        public IWindowServices WindowServices { get; set; }

        public IMessageBoxService MessageBoxService { get; set; }

        }
    }

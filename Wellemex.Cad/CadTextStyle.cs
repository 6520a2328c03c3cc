/*
 * Named text style mirrored into the canvas's drawing control. Every property change that actually
 * alters a value triggers SaveStyle. SaveStyle creates the style on the control when it is absent
 * and edits it otherwise. RenderText applies the style by name and then creates a text entity,
 * returning its handler. CadTextStyleCollection simply keys styles by string, and nothing ties
 * that key to Name.
 */
using System;
using System.Collections.Generic;

namespace Wellemex.Cad
{
    public class CadTextStyle : System.ComponentModel.INotifyPropertyChanged
    {
        private ICadCanvas _OwnerCanvas;
        private String _Name;
        private String _FontName = "Arial";
        private Int32 _FontSize = 12;

        public String Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    Notify("Name");
                }
            }
        }
        public String FontName
        {
            get { return _FontName; }
            set
            {
                if (_FontName != value)
                {
                    _FontName = value;
                    Notify("FontName");
                }
            }
        }

        public int FontSize
        {
            get { return _FontSize; }
            set
            {
                if (_FontSize != value)
                {
                    _FontSize = value;
                    Notify("FontSize");
                }
            }
        }

        public CadTextStyle(ICadCanvas owner)
        {
            _OwnerCanvas = owner;
            // Subscribing to its own event here means every later setter change, including
            // assignments in an object initializer, reaches SaveStyle.
            this.PropertyChanged += CadTextStyle_PropertyChanged;
        }

        /// <summary>
        /// Each initializer assignment differs from the current field, so three saves run. Name
        /// going from null to "default" creates the style with Arial 12, then FontName "" and
        /// FontSize 0 each edit it.
        /// </summary>
        public static  CadTextStyle DefaultStyle(ICadCanvas canvas){
            return new CadTextStyle(canvas) { Name = "default", FontName = "", FontSize = 0 };
        }
        void CadTextStyle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SaveStyle();
        }
        public void SaveStyle(){
            // The existence check is keyed on _Name, so a rename saves under the new name.
            if (!_OwnerCanvas.CADControl.existeEstiloTexto(_Name, false))
            {
                _OwnerCanvas.CADControl.nuevoEstiloTexto(_Name, _FontName, _FontSize, false);

            }
            else
            {
                _OwnerCanvas.CADControl.editaEstiloTexto(_Name, _FontName, _FontSize, false);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void Notify(string prop)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }

        public Int64 RenderText(String text, double x, double y, double z, WraperCAD.WrapDibujoCAD.alineacionTexto align, double height, double rotInRads)
        {
            // The style name goes to the control before nuevoTexto, so both calls act on the same
            // control in that order.
            _OwnerCanvas.CADControl.estiloTextoActual(_Name);
            return _OwnerCanvas.CADControl.nuevoTexto(text, x, y, z, align, height, rotInRads);
        }
    }
    public class CadTextStyleCollection : Dictionary<string, CadTextStyle>
    {

    }
}

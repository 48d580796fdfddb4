/*
 * Holds one curve's label, color, line style index and line width index, and raises
 * PropertyChanged when any of them changes so bound views update. The copy constructor writes the
 * fields directly, so a new object starts without raising notifications.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace TELLEVIK
{
    /// <summary>
    /// Only the four fields are serialized; the PropertyChanged subscribers are left out.
    /// </summary>
    [Serializable]
    public class CurveStyleItem : INotifyPropertyChanged
    {
        private string _sLabelContent = "";
        private Color _clr =Colors.Black;
        private int   _styleIndex ;
        private int   _widthIndex ;        

        public CurveStyleItem() { }
        /// <summary>
        /// A null argument throws a NullReferenceException. No events fire, since nothing can be
        /// subscribed yet to an object still being built.
        /// </summary>
        public CurveStyleItem(CurveStyleItem other)
        {
            _sLabelContent = other.sLabelContent;
            _clr = other.clrValue;
            _styleIndex = other.lineStyleIndex;
            _widthIndex = other.lineWidthIndex;
        }

        /// <summary>
        /// Copies through the properties, so bound views refresh after a copy.
        /// </summary>
        public void Copy(CurveStyleItem other)
        {
            // Only properties whose value differs raise an event, so copying an equal item fires
            // nothing. A null argument throws before any property changes.
            sLabelContent = other.sLabelContent;
            clrValue       = other.clrValue;
            lineStyleIndex = other.lineStyleIndex;
            lineWidthIndex = other.lineWidthIndex;
        }

        public string sLabelContent 
        { 
            get { return _sLabelContent;} 
            set
            {
                // Equal values are skipped, so reassigning the same label raises no event and
                // bound controls are not refreshed needlessly.
                if (_sLabelContent != value)
                {
                    _sLabelContent = value;
                    OnPropertyChanged("sLabelContent");
                }
            }
        }               
        public Color  clrValue  
        { 
            get { return _clr;}     
            set
            {
                // Color compares by channel values, so setting an equal color created elsewhere
                // raises no event.
                if (_clr != value)
                {
                    _clr = value;
                    OnPropertyChanged("clrValue");
                }
            }
        }
        public int    lineStyleIndex
        { 
            get { return _styleIndex;} 
            set 
            {
                if (_styleIndex != value)
                {
                    _styleIndex = value;
                    OnPropertyChanged("lineStyleIndex");
                }
            }
        }
        public int    lineWidthIndex 
        { 
            get { return _widthIndex;} 
            set 
            {
                if (_widthIndex != value)
                {
                    _widthIndex = value;
                    OnPropertyChanged("lineWidthIndex");
                }
            }
        }


        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string PropertyName)
        {
            // The handler is read once into a local, so a subscriber removed between the check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
}

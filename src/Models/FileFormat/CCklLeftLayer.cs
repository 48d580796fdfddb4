/*
 * Represents one layer row: its bottom depth, a geotechnical description text, and an image given
 * both by index and by path. Each setter stores a new value and raises PropertyChanged with the
 * property's name only when it differs from the stored one.
 */
using System.ComponentModel; 
 
 
namespace TELLEVIK.Models.FileFormat 
{ 
    public class CCklLeftLayer : INotifyPropertyChanged
    { 
        #region 属性 
        /// <summary> 
        /// 分层深度 
        /// </summary> 
        private float m_fLayerBottomDepth { get; set; } 
 
        /// <summary> 
        /// 岩土体特征描述 
        /// </summary> 
        private string m_strGeotechnicalProperties { get; set; }
        /// <summary>
        /// ImgIndex and ImgPath are stored independently; setting one does not update the other, so
        /// callers must keep them consistent.
        /// </summary>
        private int m_nImgIndex { get; set; }
        private string m_strImgPath { get; set; }
        /// <summary>
        /// Float compare: assigning NaN always raises an event, because NaN never equals the stored
        /// value.
        /// </summary>
        public float LayerBottomDepth 
        { 
            get 
            { 
                return m_fLayerBottomDepth; 
            } 
            set 
            { 
                if (value != m_fLayerBottomDepth) 
                { 
                    m_fLayerBottomDepth = value; 
                    this.OnPropertyChanged("LayerBottomDepth"); 
                } 
            } 
        } 
 
        public string GeotechnicalProperties 
        { 
            get 
            { 
                return m_strGeotechnicalProperties; 
            } 
            set 
            { 
                // Strings compare by content and start as null, so a first assignment of null
                // raises no event while "" does.
                if (value != m_strGeotechnicalProperties) 
                { 
                    m_strGeotechnicalProperties = value; 
                    this.OnPropertyChanged("GeotechnicalProperties"); 
                } 
            } 
        } 
 
        public int ImgIndex 
        { 
            get 
            { 
                return m_nImgIndex; 
            } 
            set 
            { 
                if ( value != m_nImgIndex) 
                { 
                    m_nImgIndex = value; 
                    this.OnPropertyChanged ( "ImgIndex" ); 
                } 
            } 
        } 
        public string ImgPath { 
            get 
            { 
                return m_strImgPath; 
            } 
            set 
            { 
                if ( value != m_strImgPath) 
                { 
                    m_strImgPath = value; 
                    this.OnPropertyChanged ( "ImgPath" ); 
                } 
            } 
        } 
        #endregion 
        #region 事件 
        public event PropertyChangedEventHandler PropertyChanged; 
        /// <summary>
        /// Reads the delegate once into a local, so the null check and the call use the same value.
        /// </summary>
        void OnPropertyChanged(string propertyName) 
        { 
            PropertyChangedEventHandler handler = PropertyChanged; 
            if (handler != null) 
            { 
                handler(this, new PropertyChangedEventArgs(propertyName)); 
            } 
        } 
        #endregion 
    } 
} 

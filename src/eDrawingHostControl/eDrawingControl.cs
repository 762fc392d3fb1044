using System;
using System.Windows.Forms;
using EModelView;

namespace eDrawingHostControl
{
    /// <summary>
    /// Hosts the viewer control on a form and hands it on as eDrawingControlWrapper.
    /// </summary>
    public class eDrawingControl : UserControl
    {
        private EModelViewControl m_Viewer = new EModelViewControlClass();
        private int m_nEnableFeatures;

        public EModelViewControl eDrawingControlWrapper
        {
            get { return m_Viewer; }
        }

        /// <summary>
        /// EMVEnableFeatures flags ORed together. Each flag goes to the viewer in a call of its own.
        /// </summary>
        public int EnableFeatures
        {
            get { return m_nEnableFeatures; }
            set
            {
                m_nEnableFeatures = value;
                foreach (EMVEnableFeatures feature in Enum.GetValues(typeof(EMVEnableFeatures)))
                    m_Viewer[feature] = (value & (int)feature) != 0;
            }
        }
    }
}

using NG;

namespace Alsarel.UI.Models
{
    public unsafe partial class NGWhiteBalanceInfo
    {
        NGWhiteBalanceInfo(WhiteBalanceInfo* data)
        {
            m_data = data;
        }

        ~NGWhiteBalanceInfo()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// The temperature and tint of a preset mode; for a mode without a preset IsValid is false
        /// and the temperature is 0.
        /// </summary>
        public static NGWhiteBalanceInfo FromMode(NGWhiteBalanceMode mode)
        {
            return new NGWhiteBalanceInfo(WhiteBalanceInfo.FromMode(mode));
        }

        public int tint
        {
            get
            {
                return m_data->tint;
            }
            set
            {
                m_data->tint = value;
            }
        }
    }
}

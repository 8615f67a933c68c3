/*
 * Every member is a virtual default, so a subclass overrides only what it handles and the rest
 * keep the base answers.
 */
namespace Obdatec
{
    /// <summary>
    /// 支付基类: every member is a virtual that does nothing, answering 0, false or "".
    /// </summary>
    public abstract class PayBase
    {
        public virtual void init()
        {
        }

        /// <summary>
        /// The three OrderPay overloads are separate virtuals, so overriding one leaves the other
        /// two doing nothing.
        /// </summary>
        public virtual void OrderPay(int payId)
        {
        }

        public virtual void OrderPay(int payId, string userData)
        {
        }

        public virtual void OrderPay(int payId, int price, string userData)
        {
        }

        /// <summary>
        /// Unless overridden, every giftId gives 0.
        /// </summary>
        public virtual int GetGiftCtrlFlagUse(int giftId)
        {
            return 0;
        }

        public virtual bool IsSupportExit()
        {
            return false;
        }

        public virtual void OpenExitGame()
        {
        }

        public virtual bool IsMoreGameBtn()
        {
            return false;
        }

        public virtual void OpenMoreGame()
        {
        }

        public virtual bool IsPayReady()
        {
            return false;
        }

        public virtual string GetDefaultFeeInfo()
        {
            return "";
        }
    }
}

using System;

namespace Obdatec
{
    /// <summary>
    /// 支付管理
    /// </summary>
    public class PayManager : Extend.MonoSingleton<PayManager, PayBase>, Extend.SingletonInterface<PayManager>
    {
        //支付回调
        private Action<string, int> payCallFun;

        public void init()
        {
            this.mTag = "Pay";
        }

        /// <summary>
        /// 订单支付
        /// </summary>
        /// <param name="payId">购买Id</param>
        /// <param name="callFun">支付回调函数(1:成功;0失败)</param>
        public void OrderPay(int payId, Action<string, int> callFun)
        {
            // Only one callback is held, so a second order placed before the result arrives
            // replaces the first callback.
            payCallFun = callFun;
            mInterface.OrderPay(payId);
        }

        /// <summary>
        /// 订单支付
        /// </summary>
        /// <param name="payId">支付Id</param>
        /// <param name="userData">存储数值</param>
        /// <param name="callFun">支付回调函数(1:成功;0失败)</param>
        public void OrderPay(int payId, string userData, Action<string, int> callFun)
        {
            payCallFun = callFun;
            mInterface.OrderPay(payId, userData);
        }

        /// <summary>
        /// 订单支付
        /// </summary>
        /// <param name="payId">支付Id</param>
        /// <param name="price">价格</param>
        /// <param name="userData">存储数值</param>
        /// <param name="callFun">支付回调函数</param>
        public void OrderPay(int payId, int price, string userData, Action<string, int> callFun)
        {
            payCallFun = callFun;
            mInterface.OrderPay(payId, price, userData);
        }

        /// <summary>
        /// 获取计费开关
        /// </summary>
        /// <param name="giftId"></param>
        /// <returns></returns>
        public int GetGiftCtrlFlagUse(int giftId)
        {
            return mInterface.GetGiftCtrlFlagUse(giftId);
        }

        /// <summary>
        /// 支付是否有退出提示弹窗
        /// </summary>
        /// <returns></returns>
        public bool IsSupportExit()
        {
            return mInterface.IsSupportExit();
        }

        /// <summary>
        /// 展示退出提示弹窗
        /// </summary>
        public void OpenExitGame()
        {
            mInterface.OpenExitGame();
        }

        /// <summary>
        /// 支付是否支持打开更多游戏功能
        /// </summary>
        /// <returns></returns>
        public bool IsMoreGameBtn()
        {
            return mInterface.IsMoreGameBtn();
        }

        /// <summary>
        /// 展示更多游戏
        /// </summary>
        public void OpenMoreGame()
        {
            mInterface.OpenMoreGame();
        }

        /// <summary>
        /// 计费是否已准备
        /// </summary>
        /// <returns></returns>
        public bool IsPayReady()
        {
            return mInterface.IsPayReady();
        }

        /// <summary>
        /// 计费额外的参数
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFeeInfo()
        {
            return mInterface.GetDefaultFeeInfo();
        }

        /// <summary>
        /// 支付回调（1成功，0失败）
        /// </summary>
        /// <param name="param"></param>
        public void PayCheckCallBack(string param)
        {
            // No order is pending, so the result is dropped.
            if (payCallFun == null)
            {
                return;
            }

            // Expects "result#payId" with at least two parts, e.g. "1#5" gives result 1 (success)
            // and payId "5".
            var arr = param.Split(new string[]{"#"}, StringSplitOptions.None);
            // The first part must be an integer string, because Convert.ToInt32 throws on any
            // other text.
            int payResult = Convert.ToInt32(arr[0]);
            var payId = arr[1];
            payCallFun(payId, payResult);
            // Cleared after one call, so a repeated callback for the same order reaches no one.
            payCallFun = null;
        }
    }
}

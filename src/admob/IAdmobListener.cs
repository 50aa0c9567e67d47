namespace admob
{
    //admob代理接口
    interface IAdmobListener
    {
        //广告事件回调
        void onAdmobEvent(string adtype, string eventName, string paramString);
    }
}

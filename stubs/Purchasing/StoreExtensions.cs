// Stand-in for Unity IAP's store extensions: they do nothing, and a callback hears failure.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
    }

    public interface IMoolahExtension : IStoreExtension
    {
    }

    public interface ISamsungAppsExtensions : IStoreExtension
    {
    }

    public interface IMicrosoftExtensions : IStoreExtension
    {
    }

    public interface IUnityChannelExtensions : IStoreExtension
    {
    }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
    }

    internal class FakeStoreExtensions : IExtensionProvider, IAppleExtensions, IMoolahExtension, ISamsungAppsExtensions,
        IMicrosoftExtensions, IUnityChannelExtensions, ITransactionHistoryExtensions, IGooglePlayStoreExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Failure is reported at once, inside the call, whereas Unity IAP calls back later,
            // once the App Store answers.
            callback?.Invoke(false);
        }

        public Dictionary<string, string> GetIntroductoryPriceDictionary()
        {
            return new Dictionary<string, string>();
        }
    }
}

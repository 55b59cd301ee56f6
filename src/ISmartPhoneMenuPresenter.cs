/*
 * Presenter contract for the smartphone menu: on top of the base menu behaviour and disposal, it
 * reports a decided recollection and integer save or load choices as observable streams.
 */
using System;
using HeavisideCreations.UI.Menu;
using Ccc.Recollection.Model;
using UnityEngine;
using Ccc.UserData.Model;

namespace Ccc.SmartPhone
{
    public interface ISmartPhoneMenuPresenter :
        IMenuPresenter ,
        IDisposable
    {
        IObservable<IRecollectionMaster> RecollectionDecided { get; }
        IObservable<int> SaveDecided { get; }
        void SetUserMetaData(IUserMetaData userMetaData);
        IObservable<int> LoadDecided { get; }
    }
}

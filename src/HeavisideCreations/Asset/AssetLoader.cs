/*
 * Instantiates an asset by address, optionally under a parent, and wraps the instance in an
 * AssetHandle. Disposing the handle releases the instance through Addressables.ReleaseInstance.
 * The caller owns each handle, and DialogManager.ExitDialog is one place that disposes one.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace HeavisideCreations.Asset
{
	public interface IAssetLoader
	{
		UniTask<AssetHandle> InstantiateAsync(string address, Transform parent = null);
	}

	/// <summary>
	/// An instantiated asset; disposing it destroys the asset.
	/// </summary>
	public sealed class AssetHandle : IDisposable
	{
		public AssetHandle(GameObject asset)
		{
			Asset = asset;
		}

		public GameObject Asset { get; }

		public void Dispose()
		{
			Addressables.ReleaseInstance(Asset);
		}
	}

	public sealed class AssetLoader : IAssetLoader
	{
		public async UniTask<AssetHandle> InstantiateAsync(string address, Transform parent = null)
		{
			return new AssetHandle(await Addressables.InstantiateAsync(address, parent));
		}
	}
}

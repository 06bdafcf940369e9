/*
 * Loads assets by id into a base-typed callback and exposes a map GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace IVG
{
    public interface IVGBlackCatResourceInterface
    {
        void LoadAsset<T>(string resid, Action<UnityEngine.Object> callBack) where T : UnityEngine.Object;
        GameObject MapGameObject { get; }
    }
}

/*
 * Pairs a pending AssetBundleRequest with a UnityAction callback for it.
 */
using UnityEngine;
using UnityEngine.Events;

public class AsyncRequest
{
    public AssetBundleRequest Request;
    public UnityAction Callback;
}

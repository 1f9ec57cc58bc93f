using UnityEngine.Purchasing;
using TorvaRa.Ads;
using FyberPlugin;
using TorvaRa.Ads.SwrveUnitySDK;

namespace TorvaRa.Analytics
{
}

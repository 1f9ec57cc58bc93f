using UnityEngine.Purchasing;
using FyberPlugin;

namespace TorvaRa.Analytics
{
}

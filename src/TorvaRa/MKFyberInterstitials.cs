using C2FL.Utilities;

namespace TorvaRa
{
}

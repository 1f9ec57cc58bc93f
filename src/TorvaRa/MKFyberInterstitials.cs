
namespace TorvaRa
{
}

// Stand-in for the DarkTonic MasterAudio plug-in: the game imports its namespace and uses nothing from it.
namespace DarkTonic.MasterAudio
{
}

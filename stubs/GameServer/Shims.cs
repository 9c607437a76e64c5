// Stand-in for the game server (it can't be had here): namespaces that the linked client DTO
// files import but whose types the server does not need.
namespace UnityEngine
{
}

namespace Assets.Scripts.Model.DTO.QuestSystemDTOs.TaskDTOs
{
}

/*
 * Request codes, each pinned to a fixed number rather than to its position.
 */
namespace poker.Core.Packet
{
    public enum reqCommands
    {
        rq_NewRoomInfo = 105,
        rq_RoommNumReq = 107,
        rq_ChattingmsgReq = 115
    }
}

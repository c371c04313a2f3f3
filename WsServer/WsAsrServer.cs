/*
 * WebSocket server whose sessions are AsrSessionImpl objects.
 */
using SuperWebSocket;

namespace WsServer
{
    class WsAsrServer : WebSocketServer<AsrSessionImpl>
    {
        public WsAsrServer()
        {
           
        }
    }
}

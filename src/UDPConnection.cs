using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The multiplayer link: Host opens a UDP socket on this machine, closed when the object goes.
/// </summary>
public class UDPConnection : MonoBehaviour
{
    public int m_nPort = 27015;

    UdpClient m_socket = null;

    public void Host()
    {
        m_socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, m_nPort));
        Debug.Log("UDP host listening on port " + ((IPEndPoint)m_socket.Client.LocalEndPoint).Port);
    }

    void OnDestroy()
    {
        if (m_socket != null)
        {
            m_socket.Close();
            m_socket = null;
            Debug.Log("UDP host closed");
        }
    }
}

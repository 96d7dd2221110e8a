using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One card of the deck. Its type and value are set from its texture name when it is dealt.
/// </summary>
public class Card : NetworkBehaviour
{
	public string networkId;
	public string playerNetworkId;
	public string type;
	public int value;
	public Texture frontTexture;

	public override void OnStartClient()
	{
		base.OnStartClient();
		// The netId string is the registry key, as PlayerSetup does for players.
		networkId = netId.ToString();
		GameManager.instance.RegisterCard(networkId, this);
	}

	private void OnMouseDown()
	{
		GameManager.instance.localPlayer.GetComponent<PlayerMove>().InitializeMove(this);
	}

	/// <summary>
	/// Lays the card in front of its seat, turned a quarter turn per seat offset so it faces that seat.
	/// </summary>
	public void Throw(int offset)
	{
		transform.rotation = Quaternion.identity;
		transform.RotateAround(transform.position, new Vector3(0f, 0f, 1f), 90f * offset);
	}
}

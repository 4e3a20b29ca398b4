/*
 * Request body holding ids to acknowledge, passed as variable arguments.
 */
using UnityEngine;

public class AckRequest {

	public string[] ackIds;

	public AckRequest(params string[] ids) {
		ackIds = ids;
	}
}

using UnityEngine;
using System.Collections;

[System.Serializable]
public class CharacterSetting
{
	public float Speed = 1F;
	public float RotateSpeed = 1F;
}

[RequireComponent (typeof(NavMeshAgent))]
public class CharacterBehaviour : MonoBehaviour 
{
	private NavMeshAgent 		getNavMeshAgent;
	public	CharacterSetting 	charSetting;
	[HideInInspector]
	public	CharacterStatus		charStatus;
	public	bool				playerWalk;
	
	public void Awake()
	{
		this.getNavMeshAgent = this.GetComponent<NavMeshAgent>();
		this.getNavMeshAgent.updateRotation = false;
	}
		
	
	/// <summary>
	/// This coroutine will control character to move to target or to object
	/// </summary>
	public IEnumerator CharacterMoveTo (GameObject TargetObject, GameObject Character, Vector3 rayHitPoint, bool thisIsObject)
	{
		//set now status to walk 
		this.charStatus.nowWalk = true;
		NavMeshPath nowPath = new NavMeshPath();
		int point = 0;
		
		Quaternion getAngle = Quaternion.identity;
		if (thisIsObject == false) {

			nowPath.ClearCorners();
			nowPath = CalculatePath(rayHitPoint, Character.transform.position);
			
			point = nowPath.corners.Length - 1;
			if (point >= 0) {
				getAngle = this.SetAngle(nowPath.corners[point], Character);
			}
		} else if (thisIsObject == true) {
			
			nowPath.ClearCorners();
			nowPath = CalculatePath(TargetObject.transform.position, 
									Character.transform.position);
			
			point = nowPath.corners.Length - 1;
			if (point >= 0) {
				getAngle = this.SetAngle(nowPath.corners[point], Character);
			}
		}
		if (point < 0) {
			this.charStatus.nowWalk = false;
		}
		
		while (this.charStatus.nowWalk) {
			if (point >= 0) {
				Character.transform.position = Vector3.MoveTowards(	Character.transform.position, 
				                                                    nowPath.corners[point], 
				                                                    Time.deltaTime * charSetting.Speed);
				Character.transform.rotation = Quaternion.Slerp(	Character.transform.rotation, 
				                                                	getAngle, 
				                                                	Time.deltaTime * 10f * charSetting.RotateSpeed);
				playerWalk = true;
			}
			
			if (Character.transform.position == nowPath.corners[point]) {
				point--;
				if (point >= 0) {
					getAngle = this.SetAngle(nowPath.corners[point], Character);
				}
			}
			
			//if finish at the last corner but are't control object
			if (Character.transform.position == nowPath.corners[0] && !thisIsObject) {
				this.charStatus.nowWalk = false;
				playerWalk = false;
			}
			
			//if is control object
			else if (Character.transform.position == nowPath.corners[0] && thisIsObject) {
				//call function to rotate
				this.LookToObject(TargetObject, Character);
				
				//set now status to idle
				this.charStatus.nowWalk = false;
				playerWalk = false;
			}
			yield return null;
		}

	}
	
	public IEnumerator StopCharacterMoveTo()
	{
		this.charStatus.nowWalk = false;
		yield return new WaitForSeconds(0.001F);
	}
	
	/// <summary>
	/// This function control look to target of player character
	/// </summary>
	public void LookToObject(GameObject TargetObject, GameObject RotateObject)
	{
		RotateObject.transform.rotation = TargetObject.transform.rotation;
	}
	
	/// <summary>
	/// This function set angle for look to next position of player
	/// </summary>
	public Quaternion SetAngle(Vector3 TargetVector3, GameObject RotateObject)
	{
		Vector3 targetPos = (TargetVector3 - RotateObject.transform.position).normalized;
		Quaternion getAngle = Quaternion.identity;
		
		if (targetPos != Vector3.zero)
		{
			getAngle = Quaternion.LookRotation(targetPos);
		}
		return getAngle;
	}
	
	/// <summary>
	/// This function calculate path and return it
	/// </summary>
	public NavMeshPath CalculatePath(Vector3 SourcePosition, Vector3 TargetPosition)
	{
		NavMeshPath getPath = new NavMeshPath();
		NavMesh.CalculatePath(	SourcePosition, 
		                      	TargetPosition, 
		                      	NavMesh.AllAreas, 
		                      	getPath);
		return getPath;
	}
	
	public NavMeshAgent getNav()
	{
		return this.getNavMeshAgent;
	}
}

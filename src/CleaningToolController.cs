/*
 * Activates one cleaning tool on start, chosen by the player's cleaner type. All three tool
 * objects are deactivated first. The matching one becomes the state machine's current state and is
 * then enabled and given the tool data.
 */
using UnityEngine;

public class CleaningToolController : MonoBehaviour
{	
	public Mop mopBehaviour;
	public Mop vacuumBehaviour;
	public iZoombotController zoombotControllerBehaviour;

	void Start ()
	{
		ChooseTool();
	}
	
	void ChooseTool ()
	{
		mopBehaviour.gameObject.active = false;
		vacuumBehaviour.gameObject.active = false;
		zoombotControllerBehaviour.gameObject.active = false;

		StateMachine stateMachine = GetComponent<StateMachine>();
		
		XoobisCleaningTool tool = Static.Inventory.playerData.cleanerType;

		// With no cleaner chosen, all three tools stay inactive.
		if(tool == null)
			return;

		if(tool.type == CleaningToolType.mop)
		{
			stateMachine.state = mopBehaviour.GetComponent<StateMachineState>();
			mopBehaviour.Enable();
			mopBehaviour.InitUsingXoobisData(tool);
		}
		else if(tool.type == CleaningToolType.vacuum)
		{
			stateMachine.state = vacuumBehaviour.GetComponent<StateMachineState>();
			vacuumBehaviour.Enable();
			vacuumBehaviour.InitUsingXoobisData(tool);
		}
		else if(tool.type == CleaningToolType.roomba)
		{
			stateMachine.state = zoombotControllerBehaviour.GetComponent<StateMachineState>();
			// Unlike the mop and the vacuum, this tool gets its data before Enable runs.
			zoombotControllerBehaviour.xoobisData = tool;
			zoombotControllerBehaviour.Enable();
		}
	}	
}

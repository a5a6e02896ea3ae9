using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves a set of selected units in rows of rowSize toward one point, at the pace of the slowest
/// unit.
/// </summary>
public class UnitsGroup
{
	private List<BaseUnit> units;
    private Vector3 direction = Vector3.zero;
    private Vector3 destination = Vector3.zero;
    private Clickable destinationClickable;
    private float groupSpeed;
    /// <summary>
    /// Units running behind move at 1.2 times the group speed so they can regain their slot.
    /// </summary>
    private float speedModifier = 1.2f;
    private float engageDistance = 10;
    private int rowSize = 5;
    private bool reduceTeamSpeed;
    private float speedBoostDistance = 2;

    public UnitsGroup()
    {
		Units = new List<BaseUnit>();
    }

	public List<BaseUnit> Units { get { return units; } set { units = value; } }

	public void Update()
    {
        checkDeadUnits();

        // Formation is only kept while the first unit has a path to this group's own destination;
        // otherwise every unit is freed from following.
        if (units.Count > 0 && units[0].NavMeshAgent.hasPath && units[0].NewDestination == destination)
        {
            UpdateGroupMovement();
        }
        else
        {
            for(int i = 0; i < units.Count; i++)
            {
                units[i].FollowingPivot = false;
            }
        }
    }
    private void checkDeadUnits()
    {
        // Index stepped back after RemoveAt so the item shifted into slot i is not skipped.
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] == null || units[i].Dead)
            {
                units.RemoveAt(i);
                i--;
            }
        }
    }

    private void UpdateGroupMovement()
    {
        reduceTeamSpeed = false;

        for (int i = 0; i < Units.Count; i++)
        {
            //Here we keep the right position in the formation of the units 
            // when they move to the destination 

            if ((units[i].NavMeshAgent.destination - units[i].transform.position).magnitude >= engageDistance
                || destinationClickable == null)
            {
                ChooseUnitPosition(i);
            }
            else
            {
                units[i].NavMeshAgent.destination = units[0].NavMeshAgent.destination;
            }


            // Any follower more than 2 units from its slot slows the pivot and the units already
            // near their slots.
            if((units[i].NavMeshAgent.destination - units[i].transform.position).magnitude > 2 && i != 0)
            {
                reduceTeamSpeed = true;
            }
        }

        //Here we reduce the whole team speed to make everyone run at the same speed
        for (int i = 0; i < Units.Count; i++)
        {
            if ((units[i].NavMeshAgent.destination - units[i].transform.position).magnitude <= speedBoostDistance && reduceTeamSpeed
                || i == 0 && reduceTeamSpeed)
            {
                units[i].NavMeshAgent.speed = groupSpeed;
            }
            else
            {
                units[i].NavMeshAgent.speed = groupSpeed * speedModifier;
            }
        }

        reduceTeamSpeed = false;
    }

    public void StartGroupMovement(Vector3 selectedPosition, GameObject click)
    {
        int i;
        Vector3 meanPosition = Vector3.zero;

        //We set the destination of the player 
        destination = selectedPosition;

        //Get relevant data to control the selected units
        destinationClickable = click.GetComponent<Clickable>();
        groupSpeed = findSlowestUnit();

        //We calculate the middle point of the selected units 
        for (i = 0; i < Units.Count; i++)
        {
            meanPosition += Units[i].transform.position;
        }
        // An empty selection divides by zero here, giving a NaN centre and direction.
        meanPosition /= Units.Count;

		//We calculate the direction of the movement of the group 
		direction = (destination - meanPosition).normalized;

        //For each selected unit we set the position of the unit using the formation logic
        for (i = 0; i < units.Count; i++)
        {
            // Only units with the obstacle off and a pending move are ordered.
            if (!units[i].NavMeshObstacle.enabled && units[i].Moving)
            {
                units[i].Moving = false;
                units[i].NavMeshAgent.enabled = true;



                //We dont move the unit if the player is pointing a UI gameobject
                if (!EventSystem.current.IsPointerOverGameObject())
                {

                    if ((units[i].NavMeshAgent.destination - units[i].transform.position).magnitude >= engageDistance
                    || destinationClickable == null)
                    {
                        ChooseUnitPosition(i);
                    }
                    else
                    {
                        units[i].NavMeshAgent.destination = units[i].NewDestination;
                    }

                    //special group behavior for the pivot unit -----------------------------------------------
                    if (i != 0)                                                                     //Followers---
                    {
                        units[i].FollowingPivot = true;
                    }
                    else                                                                            //Pivot-------
                    {
                        // The pivot gets priority 49, so agents with higher values give way to it.
                        units[i].NavMeshAgent.avoidancePriority = 49;
                    }
                    //-----------------------------------------------------------------------------------------

                }
            }
        }
    }

    /// <summary>
    /// Slot layout: the index gives row = i / rowSize, and the sideways step alternates sides. For
    /// i = 3 with rowSize 5: row 0, side step (3+1)/2 = 2, odd index gives +1, so 4 units to the
    /// side.
    /// </summary>
    public void ChooseUnitPosition(int arrayPos)
    {
        int 
            offSet  = 2,
            evenOdd = -1;

        int 
            rowCounter      = arrayPos / rowSize,
            unitSquarePos   = (arrayPos - rowCounter * rowSize) + 1;

        unitSquarePos /= 2;
        
        if (arrayPos % 2 != 0)
        {
            evenOdd *= -1;
        }

        int 
            offSetX = evenOdd * offSet * unitSquarePos,
            offSetZ = offSet * rowCounter;

        Vector3 unitOffSet = direction;

        // Turns the side and back offsets into world space using the heading; row n sits 2n units
        // behind along the direction.
        unitOffSet.x = direction.z * offSetX - direction.x * offSetZ;
        unitOffSet.z = -direction.x * offSetX - direction.z * offSetZ;

        if (units[arrayPos].NavMeshAgent.enabled)
        {
            if (arrayPos == 0)
            {
                Units[arrayPos].NavMeshAgent.destination = destination + unitOffSet;
                
            }
            else if (arrayPos != 0)
            {
                // Followers aim relative to the pivot's current position, not the goal, so the
                // shape travels with the pivot.
                Units[arrayPos].NavMeshAgent.destination = Units[0].NavMeshAgent.nextPosition + unitOffSet;
            }
        }
    }



    //Delete Group -------------------------------------------------------------
    //Return every unit in the group to standard values
    public void DeleteGroup()
    {
        for(int i = 0; i < units.Count; i++)
        {
            DeleteUnit(units[i]);
        }
    }

    //------------------------------------------------
    //Return the unit passed as parameter to its standard values
    public void DeleteUnit(BaseUnit unit)
    {
        unit.FollowingPivot = false;
        // Restores the default avoidance, undoing the pivot's priority of 49.
        unit.NavMeshAgent.avoidancePriority = (int)avoidancePriority.Standard;
        unit.NavMeshAgent.speed = unit.speed;
    }

    //Get the speed of the slowest unit in the group
    private float findSlowestUnit()
    {
        float slowestUnit = 0;

        //Get the slowest unit
        for (int i = 0; i < units.Count; i++)
        {
            // Zero doubles as "not yet set", so a unit with speed 0 never becomes the slowest.
            if (slowestUnit <= 0 || slowestUnit > units[i].NavMeshAgent.speed)
            {
                slowestUnit = units[i].NavMeshAgent.speed;
            }
        }

        return slowestUnit;
    }
}

/*
 * Pad navigation of one weapon-shop button. Each direction lists the buttons it may lead to, best
 * first; SetDirectionChange links each direction to the first of them that can be chosen now: the
 * purchase button only while the shown Mark is not owned, the weapon buttons once unlocked, a Mark
 * button unless disabled. A direction with none of its buttons available keeps its old link.
 */
using UnityEngine;

public class UpgradeButtonDirection : MonoBehaviour
{
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right
	}
	
	public enum TargetButton
	{
		Purchase,
		Swatter,
		Zapper,
		MarkI,
		MarkII,
		MarkIII,
		Other
	}
	
	[System.Serializable]
	public class DirectionTarget
	{
		public Direction m_direction;
		public TargetButton m_targetType;
		public UIButtonKeys m_target;
	}
	
	public DirectionTarget[] m_targets;
	
	public void SetDirectionChange(bool notOwned, bool swatterUnlocked, bool zapperUnlocked, bool markIDisabled, bool markIIDisabled, bool markIIIDisabled)
	{
		bool[] available = { notOwned, swatterUnlocked, zapperUnlocked, !markIDisabled, !markIIDisabled, !markIIIDisabled, true };
		bool[] linked = new bool[4];
		UIButtonKeys buttonKeys = GetComponent<UIButtonKeys>();
		
		foreach (DirectionTarget target in m_targets) {
			if (linked[(int)target.m_direction] || !available[(int)target.m_targetType]) {
				continue;
			}
			
			linked[(int)target.m_direction] = true;
			
			switch (target.m_direction) {
			case Direction.Up:
				buttonKeys.selectOnUp = target.m_target;
				break;
			case Direction.Down:
				buttonKeys.selectOnDown = target.m_target;
				break;
			case Direction.Left:
				buttonKeys.selectOnLeft = target.m_target;
				break;
			case Direction.Right:
				buttonKeys.selectOnRight = target.m_target;
				break;
			}
		}
	}
}

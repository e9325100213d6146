using UnityEngine;

/// <summary>
/// A floor cell of the board (on the floor prefabs M_GamePlay.m_Floors). SquareState is the level map's cell code:
/// pieces stand, fall and swap on Normal, frozen, grass and scorched cells; a lock holds its piece in place; blocks,
/// books, gifts and the boss fill the cell. Locks and blocks come off one layer at a time. The boss marks the cells
/// under its body and the ring around it; a grow mark stays once set.
/// </summary>
public class SquareManager : MonoBehaviour
{
	public M_SquareState SquareState;
	public bool isModGrow;
	public bool isBossPosition;
	public bool isBossHurtPosition;

	public bool CanMove
	{
		get
		{
			if (isBossPosition)
			{
				return false;
			}
			switch (SquareState)
			{
				case M_SquareState.Normal:
				case M_SquareState.Frozen1:
				case M_SquareState.Frozen2:
				case M_SquareState.Frozen3:
				case M_SquareState.Frozen4:
				case M_SquareState.MagicGrass:
				case M_SquareState.ScorchedPlace:
					return true;
				default:
					// No cell (0), code 14, codes of 100 and more, and the cells below.
					return false;
			}
		}
	}

	/// <summary>The cell holds something that does not fall, so nothing falls through it from above.</summary>
	public bool isBlocked
	{
		get
		{
			if (isBossPosition)
			{
				return true;
			}
			switch (SquareState)
			{
				case M_SquareState.Block1:
				case M_SquareState.Block2:
				case M_SquareState.Block3:
				case M_SquareState.Book1:
				case M_SquareState.Book2:
				case M_SquareState.Book3:
				case M_SquareState.Lock1:
				case M_SquareState.Lock2:
				case M_SquareState.Lock3:
				case M_SquareState.SantaGift:
				case M_SquareState.Boss:
				case M_SquareState.BossBlock:
					return true;
				default:
					return false;
			}
		}
	}

	public bool isFrozen
	{
		get
		{
			return SquareState == M_SquareState.Frozen1 || SquareState == M_SquareState.Frozen2 || SquareState == M_SquareState.Frozen3 || SquareState == M_SquareState.Frozen4;
		}
	}

	public void setState(M_SquareState state)
	{
		SquareState = state;
	}

	/// <summary>Floors lie behind the pieces (M_Functions.SetItemLayer puts a piece at -9 + row), lower rows in front.</summary>
	public void setPositionZ(int z)
	{
		Vector3 pos = transform.localPosition;
		pos.z = z;
		transform.localPosition = pos;
	}

	/// <summary>One rope layer off: Lock3 to Lock2 to Lock1 to Normal.</summary>
	public void cleanLock()
	{
		switch (SquareState)
		{
			case M_SquareState.Lock3:
				SquareState = M_SquareState.Lock2;
				break;
			case M_SquareState.Lock2:
				SquareState = M_SquareState.Lock1;
				break;
			case M_SquareState.Lock1:
				SquareState = M_SquareState.Normal;
				break;
		}
	}

	/// <summary>One stone or book layer off: Block3 to Block2 to Block1 to Normal, and Book3 to Book2 to Book1 to Normal.</summary>
	public void cleanBlock()
	{
		switch (SquareState)
		{
			case M_SquareState.Block3:
				SquareState = M_SquareState.Block2;
				break;
			case M_SquareState.Block2:
				SquareState = M_SquareState.Block1;
				break;
			case M_SquareState.Book3:
				SquareState = M_SquareState.Book2;
				break;
			case M_SquareState.Book2:
				SquareState = M_SquareState.Book1;
				break;
			case M_SquareState.Block1:
			case M_SquareState.Book1:
				SquareState = M_SquareState.Normal;
				break;
		}
	}

	public void setModGrow()
	{
		isModGrow = true;
	}

	/// <summary>A cell under the boss's 3x3 body.</summary>
	public void setBossPosition()
	{
		isBossPosition = true;
		SquareState = M_SquareState.BossBlock;
	}

	/// <summary>A cell on the ring around the boss, where a match hurts it.</summary>
	public void setBossHurtPosition()
	{
		isBossHurtPosition = true;
	}
}

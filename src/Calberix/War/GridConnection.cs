/*
 * Keeps a road between two grids in step with its ConnectionStatus, which decides whether the road
 * is drawn, which sprite it shows and who may use it. Start applies any DefaultRoadStatus override
 * and then sets the renderer, and IsVisible mirrors the renderer's enabled flag after each status
 * change. IsValid and IsVisibleToCharacter answer movement and sight queries from RoadStatus
 * alone. ActivateFromReserved reaches the shared WarInfo.GridController to add flying roads to its
 * drawer's AirRoads list, so it needs that controller enabled.
 */
namespace Calberix.War
{
	using UnityEngine;

	public class GridConnection : MonoBehaviour
	{
		/// <summary>
		/// Default here means no override; any other value replaces RoadStatus in Start, and
		/// ActivateFromReserved writes the status the road had before activation into it.
		/// </summary>
		[HideInInspector]
		public ConnectionStatus DefaultRoadStatus = ConnectionStatus.Default;
		public Grid FirstGrid;
		public Grid SecondGrid;

		public ConnectionStatus RoadStatus;
		public bool IsVisible;

		public Color BaseColor;
		public Color Green;
		public Color Red;

		public Sprite FlyingRoadSprite;
		public Sprite NormalRoadSprite;

		void Start()
		{
			if (DefaultRoadStatus != ConnectionStatus.Default)
				RoadStatus = DefaultRoadStatus;

			// Destroyed, Hidden and HiddenFlying hide the road, FlyingAndRangeOnly shows
			// FlyingRoadSprite, and every other status shows NormalRoadSprite; the sprite swap
			// checks for a SpriteRenderer because the Renderer found may be of another kind.
			if (RoadStatus == ConnectionStatus.Destroyed) { GetComponent<Renderer>().enabled = false; }
			else if (RoadStatus == ConnectionStatus.FlyingAndRangeOnly) { GetComponent<Renderer>().enabled = true; if (GetComponent<SpriteRenderer>() != null) { GetComponent<SpriteRenderer>().sprite = FlyingRoadSprite; } }
			else if (RoadStatus == ConnectionStatus.Hidden || RoadStatus == ConnectionStatus.HiddenFlying) { GetComponent<Renderer>().enabled = false; }
			else { GetComponent<Renderer>().enabled = true; if (GetComponent<SpriteRenderer>() != null) { GetComponent<SpriteRenderer>().sprite = NormalRoadSprite; } }

			IsVisible = GetComponent<Renderer>().enabled;
		}

		/// <summary>
		/// Normal is always passable and FlyingAndRangeOnly only when canMoveHidden is true;
		/// Destroyed, Hidden and HiddenFlying are never passable.
		/// </summary>
		public bool IsValid(bool canMoveHidden)
		{
			return (RoadStatus == ConnectionStatus.Normal || (RoadStatus == ConnectionStatus.FlyingAndRangeOnly && canMoveHidden));
		}

		/// <summary>
		/// Unlike Start, HiddenFlying is not in the hiding branch here, so it reaches the last
		/// branch and is drawn with NormalRoadSprite; this method also expects a SpriteRenderer on
		/// the object.
		/// </summary>
		void SetRoadStatus(ConnectionStatus newRoadStatus)
		{
			RoadStatus = newRoadStatus;

			if (RoadStatus == ConnectionStatus.Destroyed || RoadStatus == ConnectionStatus.Hidden)
			{ GetComponent<SpriteRenderer>().enabled = false; }
			else if (RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
			{ GetComponent<SpriteRenderer>().enabled = true; GetComponent<SpriteRenderer>().sprite = FlyingRoadSprite; }
			else
			{ GetComponent<SpriteRenderer>().enabled = true; GetComponent<SpriteRenderer>().sprite = NormalRoadSprite; }

			IsVisible = GetComponent<SpriteRenderer>().enabled;
		}

		/// <summary>
		/// Only FlyingAndRangeOnly roads change rendering here; for any other status the renderer
		/// is left as it is, but IsVisible is still refreshed from it.
		/// </summary>
		private void RevealHiddenPath(bool canSee)
		{
			if (RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
			{
				if (canSee)
				{ GetComponent<Renderer>().enabled = true; GetComponent<SpriteRenderer>().sprite = FlyingRoadSprite; }
				else
				{ GetComponent<Renderer>().enabled = false; }
			}

			IsVisible = GetComponent<Renderer>().enabled;
		}

		/// <summary>
		/// A HiddenFlying road becomes FlyingAndRangeOnly and joins AirRoads, so later air-road
		/// visibility toggles reach it; any other status is saved and replaced by Normal.
		/// </summary>
		public void ActivateFromReserved()
		{
			IsVisible = true;

			if (RoadStatus == ConnectionStatus.HiddenFlying)
			{
				WarInfo.GridController.GridDrawer.AirRoads.Add(this);
				DefaultRoadStatus = ConnectionStatus.HiddenFlying;
				RoadStatus = ConnectionStatus.FlyingAndRangeOnly;
			}
			else
			{
				DefaultRoadStatus = RoadStatus;
				RoadStatus = ConnectionStatus.Normal;
			}

			GetComponent<SpriteRenderer>().enabled = true;
		}

		public void SetToRed()
		{
			GetComponent<SpriteRenderer>().color = Red;
		}

		public void SetToGreen()
		{
			GetComponent<SpriteRenderer>().color = Green;
		}

		public void SetToNormal()
		{
			GetComponent<SpriteRenderer>().color = BaseColor;
		}

		/// <summary>
		/// This is wider than IsValid: a FlyingAndRangeOnly road is visible to a character that can
		/// either attack or move hidden, while IsValid checks moving only.
		/// </summary>
		public bool IsVisibleToCharacter(WarCharacter seeingChar)
		{
			if (RoadStatus == ConnectionStatus.Normal)
				return true;

			if (RoadStatus == ConnectionStatus.FlyingAndRangeOnly)
				if (seeingChar.CanAttackHidden() || seeingChar.CanMoveHidden())
					return true;

			return false;
		}

		public void SetBaseSprite(Sprite sprite)
		{
			NormalRoadSprite = sprite;
			GetComponent<SpriteRenderer>().sprite = sprite;
		}

		/// <summary>
		/// Also resets the current tint to the new base color, which clears any red or green
		/// highlight.
		/// </summary>
		public void SetColors(Color baseColor, Color red, Color green)
		{
			BaseColor = baseColor;
			Red = red;
			Green = green;
			GetComponent<SpriteRenderer>().color = BaseColor;
		}

		public void SetColors()
		{
			GetComponent<SpriteRenderer>().color = BaseColor;
		}
	}
}

/*
 * Timeline event that turns every skinned and plain mesh renderer under its owner on or off while
 * the event runs, and can flip them back at the end. Renderers are collected once in OnInit. A
 * cached flag records the state last applied, so the loops run only when the wanted state differs
 * from it.
 */
using UnityEngine;
using Flux;

namespace Flux
{
	[FEvent("Mesh Renderer/Set Child Mesh Renderer and Skin Mesh Renderer")]
	public class FChildMeshRendererDisable: FEvent
	{
		private SkinnedMeshRenderer[] SkinMeshRen;
		private MeshRenderer[] MeshRen;
		private int SkinMeshCount;
		private int MeshCount;

		/// <summary>
		/// Seeded from the first skinned renderer, else the first mesh renderer, else false. After
		/// that it changes only through SetActive, so renderers toggled elsewhere are not noticed.
		/// </summary>
		private bool _currentActiveCondition;
		public bool Active;
		public bool SetOppositeOnFinish;
		
		protected override void OnInit()
		{
			base.OnInit();

			SkinMeshRen = Owner.GetComponentsInChildren<SkinnedMeshRenderer>();
			MeshRen = Owner.GetComponentsInChildren<MeshRenderer>();

			SkinMeshCount = SkinMeshRen.Length;
			MeshCount = MeshRen.Length;

			if(SkinMeshCount > 0)
			{
				_currentActiveCondition = SkinMeshRen[0].enabled;
			}
			else if(MeshCount > 0)
			{
				_currentActiveCondition = MeshRen[0].enabled;
			}
			else
			{
				_currentActiveCondition = false;
			}		
		}

		protected override void OnTrigger(float timeSinceTrigger)
		{
			if(_currentActiveCondition != Active)
			{
				SetActive(Active);
			}
		}

		protected override void OnUpdateEvent(float timeSinceTrigger)
		{
			if(_currentActiveCondition != Active)
			{
				SetActive(Active);
			}
		}

		/// <summary>
		/// With SetOppositeOnFinish set and Active false, the trigger disables the renderers and
		/// this step enables them again.
		/// </summary>
		protected override void OnFinish()
		{
			if(SetOppositeOnFinish)
			{
				SetActive(!Active);
			}
		}

		private void SetActive(bool ActiveSet)
		{
			_currentActiveCondition = ActiveSet;

			int count = 0;
			for(; count < SkinMeshCount; count++)
			{
				SkinMeshRen[count].enabled = ActiveSet;
			}

			count = 0;
			for (; count < MeshCount; count++)
			{
				MeshRen[count].enabled = ActiveSet;
			}
	    }
    }
}

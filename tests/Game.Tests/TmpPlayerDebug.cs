using UnityEngine;
using Xunit;
using System.Reflection;
namespace Game.Tests
{
	public class TmpPlayerDebug : Scene
	{
		[Fact]
		public void Dbg()
		{
			GameManager gm = GameManager.Instance;
			Application.LoadLevel("Level2_Publish");
			Host.Step();
			new GameObject("Main Camera", typeof(Camera), typeof(SideScrollerCamera)).tag = "MainCamera";
			GameObject g = new GameObject("Ground"); g.layer = LayerMask.NameToLayer("Terrain"); g.transform.position = new Vector3(0,-0.5f,0); g.AddComponent<BoxCollider>().size = new Vector3(100,1,4);
			new GameObject("Player Start", typeof(PlayerStart));
			GameObject player = gm.PlayerObject;
			player.GetComponent<PlayerPlatformerController>().m_layersToAttack = new LayerMask[] { 1 << LayerMask.NameToLayer("Enemy") };
			Host.Step();
			GameManager.Instance.PlayerInfo.SwatterLevel = 2;
			new GameObject("Change Weapon").AddComponent<TurnOffBroomCharacterJD>().FireEvent();
			GameObject b = new GameObject("Bug"); b.layer = LayerMask.NameToLayer("Enemy"); b.transform.position = new Vector3(1.5f,1,0); b.AddComponent<BoxCollider>();
			Health bug = b.AddComponent<Health>(); bug.MaxHealth = 5;
			Host.Step(); // Start reads mask? no: Start already ran
			Input.SetButton("Swat", true);
			Host.Step();
			Animator animator = player.GetComponent<Animator>();
			animator.SetFloat("AttackBoundsEnable", 1);
			Host.Step(3);
			System.Console.WriteLine("DBG bug " + bug.HealthValue);
		}
	}
}

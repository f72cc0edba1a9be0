/*
 * Drives an NPC's legacy Animation component and its props (book, phone, carried box, light box,
 * baby) through scripted gestures. Start sets wrap modes by npc.npcName and npc.npcType, so
 * looping clips such as Talk, Angry or Happy keep playing until another clip replaces them. Each
 * Play method stops the current clip and crossfades to a new one. The IEnumerator versions must
 * run through StartCoroutine and wait fixed seconds so props are hidden or shown partway through a
 * clip.
 */
using UnityEngine;
using System.Collections;

public class NPCCharacter : MonoBehaviour {
	
	public NPCControl npc;
	
	public GameObject boxInHand;
	public GameObject boxAnimation;
	public GameObject phone;
	public GameObject baby;
	
	private Animation anim;
	
	private PlayerControl tida;
	
	[HideInInspector]
	public bool endSorry;
	
	// Use this for initialization
	public void Start () 
	{	
		// Every Play method reads anim, so Start must run before any of them.
		anim = GetComponent<Animation>();
		
		// set wrap mode เป็น loop 
		anim["WalkCycle"].wrapMode = WrapMode.Loop;
		
		// ไม่ใช่เด็กกับซานต้า
		if(npc.npcName != "Kid" && npc.npcName != "kid_tutorial" && npc.npcName.ToLower().IndexOf("santa") == -1)
		{
			// set ความเร็วของ walk cycle และ wait
			anim["WalkCycle"].speed = 2.0f;
			// Kid names are matched exactly, while Santa is matched case-insensitively anywhere in
			// the name, so a name such as "BigSanta" also skips these settings.
			anim["Wait"].wrapMode = WrapMode.Loop;
		}
		
		// ไม่ใช้ตัวส่งของ
		if(npc.npcType != NPCControl.NPCType.Delivery)
		{
			// ไม่ใช่เด็ก
			if(npc.npcName != "Kid" && npc.npcName != "kid_tutorial")
			{
				// ไม่ใช่ซานต้า
				if(npc.npcName.ToLower().IndexOf("santa") == -1)
				{
					// set wrap mode กิริยา คุย และ โกรธ เป็น loop
					anim["Gesture"].wrapMode = WrapMode.Loop;
					anim["Talk"].wrapMode = WrapMode.Loop;
					anim["Angry"].wrapMode = WrapMode.Loop;
				}
				else
					anim["Happy"].wrapMode = WrapMode.Loop; // wrap mode ซานต้า ตอนยิ้ม
			}
		}
		else // กรณีเป็นคนส่งของ
		{
			// เอากล่องไปซ่อน 
			boxAnimation.SetActiveRecursively(false);
			
			// wrap mode ของ PutBox เป็น ClampForever
			anim["PutBox"].wrapMode = WrapMode.ClampForever;
		}
		
		// มีเด็กทารก
		if(baby != null)
		{
			// wrap mode เป็น loop
			baby.GetComponent<Animation>()["Cry"].wrapMode = WrapMode.Loop;
		}
		
		// เก็บ player
		tida = GameObject.Find("Tida").GetComponent<PlayerControl>();
	}
	
	// เล่น WalkCycle
	public void PlayWalk() 
	{
		anim.CrossFade("WalkCycle");
	}
	
	// เล่น Wait
	public void PlayWait() 
	{
		// Only a mood above 15 gives Wait, so a mood of 16 plays Wait and exactly 15 plays Angry.
		anim.Stop();
		// ถ้าอารมณ์ของ player ดี
		if(npc.GetCharacterMood() > 15)
		{
			anim.CrossFade("Wait");
		}
		else // ไม่ดี
		{
			anim.CrossFade("Angry");
		}
	}
	
	// เล่น Talk
	public IEnumerator PlayTalk() 
	{
		// Stop ก่อน
		anim.Stop();
		
		// Talk is crossfaded in one frame after the stop, not in the same frame.
		yield return null;
		
		anim.CrossFade("Talk");
	}
	
	// เล่น Gesture
	public IEnumerator PlayGesture() 
	{
		anim.Stop();
		// The book is hidden one second into KeepBook, and Gesture is queued to start after the
		// running clip ends.
		anim.CrossFade("KeepBook");
		
		yield return new WaitForSeconds(1.0f);
		
		if(npc.book != null)
			npc.book.SetActiveRecursively(false);
		
		yield return anim.CrossFadeQueued("Gesture");
	}
	
	// เล่น Book
	public void PlayRead()
	{
		if(npc.book != null)
		{
			anim.Stop();
			anim.CrossFade("Book");
		}
	}

	// เล่น KeepBook
	public IEnumerator PlayReturnBook()
	{
		if(npc.book != null)
		{
			anim.Stop();
			anim.CrossFade("KeepBook");
			yield return new WaitForSeconds(1.0f);
			
			if(npc.book != null)
				npc.book.SetActiveRecursively(false);
		}
	}
	
	// เล่น PutBox
	public IEnumerator PlayOpenBox()
	{
		anim.Stop();
		anim.Play("PutBox");
		
		// The carried box is swapped for the light box 1.03 seconds into PutBox; for a Delivery
		// NPC, Start set PutBox to ClampForever, so its last pose holds.
		yield return new WaitForSeconds(1.03f);
		
		boxInHand.SetActiveRecursively(false); // กล่องที่ถืออยู่
		boxAnimation.SetActiveRecursively(true); // กล่องไฟ
	}
	
	// เล่น Stand เพื่อให้วางของ
	public IEnumerator PlayCloseBox()
	{
		anim.Stop();
		
		anim.Play("Stand");
		
		// Reverses PlayOpenBox: after 1.1 seconds of Stand the carried box returns and the light
		// box hides.
		yield return new WaitForSeconds(1.1f);
		
		boxInHand.SetActiveRecursively(true);
		boxAnimation.SetActiveRecursively(false);
	}
	
	// เล่น Play
	public void PlayNaugthy()
	{
		anim.Stop();
		anim.CrossFade("Play");
	}
	
	// เล่น Sorry
	public void PlaySorry()
	{
		anim.Stop();
		anim.CrossFade("Sorry");
	}
	
	// เล่น PickUpPhone, TalkPhone
	public IEnumerator PlayTalkPhone()
	{
		// Nothing plays unless npc.book is set. The timeline is KeepBook, then the book hides at
		// 1.0 s, the phone shows with PickUpPhone at 1.5 s, and TalkPhone starts at 2.0 s.
		if(npc.book != null)
		{
			anim.Stop();
			anim.CrossFade("KeepBook", 0.1f);
			
			yield return new WaitForSeconds(1.0f);
					
			if(npc.book != null)
				npc.book.SetActiveRecursively(false);
			
			yield return new WaitForSeconds(0.5f);
			
			phone.active = true;
			anim.CrossFade("PickUpPhone", 0.1f);
			
			yield return new WaitForSeconds(0.5f);
		
			anim.CrossFade("TalkPhone", 0.1f);
		}
	}
	
	// เล่น Sorry ตอนกับโทรศัพท์
	public IEnumerator PlaySorryPhone()
	{
		if(npc.book != null)
		{
			anim.Stop();
			
			// These speeds stay on the clips' AnimationStates, so later EndCall and Sorry plays
			// also run at 2.0 and 2.5.
			anim["EndCall"].speed = 2.0f;
			
			anim.CrossFade("EndCall", 0.1f);
			
			yield return new WaitForSeconds(0.3f);
			
			phone.active = false;
			
			anim["Sorry"].speed = 2.5f;
			
			anim.CrossFade("Sorry", 0.1f);
		}
	}
	
	// เล่น EndCall
	public IEnumerator PlayEndCall()
	{
		if(npc.book != null)
		{
			anim.Stop();
			anim.CrossFade("EndCall", 0.1f);
			
			yield return new WaitForSeconds(0.4f);
			
			phone.active = false;
		}
	}
	
	// เล่น Sit
	public IEnumerator PlaySitDown()
	{
		anim.Stop();
		anim.CrossFade("Sit", 0.1f);
		
		yield return new WaitForSeconds(1.1f);
		
		anim.CrossFade("SitRead", 0.1f);
	}
	
	// เล่น StandUp
	public void PlayStandUp()
	{
		anim.Stop();
		anim.CrossFade("StandUp", 0.1f);
	}
	
	// เล่น Spoil
	public IEnumerator PlaySpoil()
	{
		// เล่น cry เด็ก
		baby.GetComponent<Animation>().Play("Cry");
		
		// Needs baby to be set. The baby's Cry loops from Start while the NPC plays KeepBook, then
		// StartSpoil at 1.5 s and Spoil at 1.85 s.
		anim.Stop();
		
		anim.CrossFade("KeepBook", 0.1f);

		yield return new WaitForSeconds(1.0f);
		
		if(npc.book != null)
			npc.book.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(0.5f);
		
		anim.CrossFade("StartSpoil", 0.1f);
		
		yield return new WaitForSeconds(0.35f);
		
		anim.CrossFade("Spoil", 0.1f);
	}
	
	// หยุด cry 
	public void StopCry()
	{
		baby.GetComponent<Animation>().Stop();
		baby.GetComponent<Animation>().Play("Idle");
	}
	
	// ได้ของเล่น
	public void PlayGetToy()
	{
		// GetGift plays once, and Idle is queued to follow when it ends.
		baby.GetComponent<Animation>().Stop();
		
		// เล่น GetGift เด็ก
		baby.GetComponent<Animation>().Play("GetGift");
		
		// แล้วกลับ Idle
		baby.GetComponent<Animation>().PlayQueued("Idle");
	}
	
	// เล่น Happy
	public void PlayHappy()
	{
		anim.Stop();
		
		anim.CrossFade("Happy");
	}
	
}

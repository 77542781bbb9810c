/*
 * Aims the player's arm bones each frame from the mouse or an on-screen joystick, and on fire runs
 * a coroutine that spawns pooled bullets, pushes them with 2D force, plays sound, muzzle effect
 * and shoot animation, and counts ammo. The four static Game_State flags pick the weapon, and
 * setGun reads them to show the matching model and effect and to load rate, bullets per shot,
 * ammo, speed and prefab into the fields shootBullet uses. When a pickup weapon's ammo runs out,
 * shootBullet sets the flags back to the single gun and calls setGun again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PathologicalGames;

public class PlayerGun : MonoBehaviour {

	public GameObject playerWeaponBullet_single;
	public GameObject playerWeaponBullet_spread;
	public GameObject playerWeaponBullet_bazooka;
	GameObject bulletToBeUsed;
	GameObject shootEffect;
	public GameObject playerWeapon;

	public AudioClip audioShoot;
	public AudioClip audioShoot_shotgun;

	[HideInInspector]
	public GameObject _playerGun_single;
	[HideInInspector]
	public GameObject _playerGun_fastsingle;
	[HideInInspector]
	public GameObject _playerGun_spread;
	[HideInInspector]
	public GameObject _playerGun_bazooka;

	[HideInInspector]
	public GameObject _playerGun_single_effect;
	[HideInInspector]
	public GameObject _playerGun_fastsingle_effect;
	[HideInInspector]
	public GameObject _playerGun_spread_effect;
	[HideInInspector]
	public GameObject _playerGun_bazooka_effect;

	[HideInInspector]
	public GameObject _gui_bulletsleft;
	[HideInInspector]
	public TextMesh _gui_bulletsleft_textmesh;

	GameObject _mainCamera;

	GameObject _player;
	GameObject _playerGun;
	GameObject _playerArm;
	GameObject _playerArm_left;

	APCharacterController _playerController;
	[HideInInspector]
	public APCharacterMotor playerMotor;

	CNJoystick _joystick;
	bool _shoot;
	Vector3 _playerGunPosition;
	/// <summary>
	/// Static, so it outlives this component and is shared by every PlayerGun in the scene.
	/// </summary>
	static GameObject _gui_bulletsleft_found;
	
	private SpawnPool pool;

	float mouseposY;
	string clipName;
	float joystickY;
	/// <summary>
	/// Cleared for the whole of a volley, so clicks during it start coroutines that return at once.
	/// </summary>
	bool shootEnabled = true;
	GameObject bullet;
	float bulletSpacer;

	float bulletSpeed = 1300f;
	float bulletTimout = 0.1f;

	bool shotgun_audio_played;
	string animClipName;

	[HideInInspector]
	public int bulletAmountPerShot = 1;

	public int bulletDamage = 1;
	/// <summary>
	/// -100 and below marks unlimited ammo: the counter is hidden and the refill check in
	/// shootBullet never matches.
	/// </summary>
	public int totalBullets = -100;

	AudioSource _audioSource;
	Animator _animator;

	void Awake()
	{
		_mainCamera = GameObject.Find("Main Camera");

		_player = gameObject;
		// The gun and both arms are found by fixed bone paths under the rig; if a bone is renamed,
		// FindChild returns null and reading .gameObject throws here.
		_playerGun = _player.transform.FindChild("Render/Character/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand/Player_Gun01").gameObject;
		_playerGunPosition = _playerGun.transform.localPosition;
		_playerArm = _player.transform.FindChild("Render/Character/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm").gameObject;
		_playerArm_left = _player.transform.FindChild("Render/Character/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm").gameObject;
		_playerController = _player.GetComponent<APCharacterController>();
		playerMotor = _player.GetComponent<APCharacterMotor>();
		// A null joystick here is what makes LateUpdate take the mouse path.
		_joystick = _playerController.m_inputs.joystick;

		_player.AddComponent<AudioSource>();
		_audioSource = GetComponent<AudioSource>();

		_animator = transform.FindChild("Render/Character").GetComponent<Animator>();

		_playerGun_single = _playerGun.transform.FindChild("gun_single").gameObject;
		_playerGun_fastsingle = _playerGun.transform.FindChild("gun_fastsingle").gameObject;
		_playerGun_spread = _playerGun.transform.FindChild("gun_spread").gameObject;
		_playerGun_bazooka = _playerGun.transform.FindChild("gun_bazooka").gameObject;

		_playerGun_single_effect = _playerGun.transform.FindChild("effect_gun_single").gameObject;
		_playerGun_fastsingle_effect = _playerGun.transform.FindChild("effect_gun_fastsingle").gameObject;
		_playerGun_spread_effect = _playerGun.transform.FindChild("effect_gun_spread").gameObject;
		_playerGun_bazooka_effect = _playerGun.transform.FindChild("effect_gun_bazooka").gameObject;

		// Find sees only active objects, and a spawn's setGun may have hidden the counter, so a
		// later spawn in the same scene takes the one found before.
		_gui_bulletsleft = GameObject.Find("bullets_left");
		if (_gui_bulletsleft) _gui_bulletsleft_found = _gui_bulletsleft; else _gui_bulletsleft = _gui_bulletsleft_found;
		_gui_bulletsleft_textmesh = _gui_bulletsleft.GetComponent<TextMesh>();

		// Every spawn starts with the single gun, whatever weapon was held before.
		Game_State.player_gun_single = true;
		Game_State.player_gun_fastsingle = false;
		Game_State.player_gun_spread = false;
		Game_State.player_gun_bazooka = false;

		setGun();
	}

	void Start()
	{
		// The pool is looked up by name in Start, not Awake; shootBullet needs it set before any
		// bullet spawns.
		pool = PoolManager.Pools["main"];
	}

	/// <summary>
	/// Runs after the animation update, so the arm angles set here replace the animated pose for
	/// this frame.
	/// </summary>
	void LateUpdate () 
	{
		if (_joystick == null)
		{
			onUpdateMouse();
		}
		else
		{
			onUpdate();
		}
	}

	void onUpdateMouse()
	{
		pointItemWeapon();
		fireButton();
	}

	void onUpdate()
	{
		onscreenJoystickToAim();

		// Recoil: while the muzzle effect shows, the gun slides 0.1 along its up axis per frame,
		// then it is back in the hand. The mouse path has none.
		if(shootEffect.activeSelf)
		{
			_playerGun.transform.localPosition -= _playerGun.transform.up*0.1f;
		}
		else
		{
			_playerGun.transform.localPosition = _playerGunPosition;
		}
	}

	public void shootAction()
	{
            StartCoroutine(shootBullet());
    }

	void pointItemWeapon()//draggins mouse for aim system
	{
		// While crouched the arms are left alone and keep their animated pose.
		if(_playerController.IsCrouched())
		{
		}
		else
		{

			// Raw screen Y in pixels becomes the arm's Y angle in degrees, negated: a cursor at
			// 120 pixels gives -120.
			mouseposY = -Input.mousePosition.y;

			 // An empty clip list on layer 0 yields an empty name, which matches neither rifle
			 // clip below.
			 clipName = _animator.GetCurrentAnimationClipState(0).Length>0 ?_animator.GetCurrentAnimationClipState(0)[0].clip.name: string.Empty;			

			
		   _playerArm.transform.localEulerAngles=new Vector3(20.0f, mouseposY, 80f);

			// The left arm follows only during these two clips, mirrored: with the cursor at 120
			// pixels it gets 140 while walking and 120 while idle.
			if(clipName == "rifle_walk")
			{
				_playerArm_left.transform.localEulerAngles=new Vector3(_playerArm_left.transform.localEulerAngles.x, -(mouseposY-20f), _playerArm_left.transform.localEulerAngles.z);
			}
			else if (clipName == "rifle_idle_custom")
			{
				_playerArm_left.transform.localEulerAngles=new Vector3(_playerArm_left.transform.localEulerAngles.x, -mouseposY, _playerArm_left.transform.localEulerAngles.z);
			}
		}
	}

	void fireButton()
	{
		if(Input.GetMouseButtonDown(0))
		{
			StartCoroutine(shootBullet());
		}
	}

	void onscreenJoystickToAim()
	{

		if(_playerController.IsCrouched())
		{
		}
		else
		{

		// With the stick centred, each frame turns the right arm 6 degrees one way and the left
		// arm 6 the other on Y, so both keep turning until the stick moves.
		if(_joystick.position.x == 0 && _joystick.position.y ==0)
		{		
			joystickY = 0;			
			_playerArm.transform.localEulerAngles=new Vector3(_playerArm.transform.localEulerAngles.x, _playerArm.transform.localEulerAngles.y-6f, _playerArm.transform.localEulerAngles.z);
			_playerArm_left.transform.localEulerAngles=new Vector3(_playerArm_left.transform.localEulerAngles.x, _playerArm_left.transform.localEulerAngles.y+6f, _playerArm_left.transform.localEulerAngles.z);
		}
		else
		{

			// Stick Y is scaled by 100 into degrees, negated: 0.5 gives -50.
			joystickY = -_joystick.position.y*100;
			
			clipName = _animator.GetCurrentAnimationClipState(0).Length>0 ?_animator.GetCurrentAnimationClipState(0)[0].clip.name: string.Empty;

			_playerArm.transform.localEulerAngles=new Vector3(20.0f, joystickY, 80f);	
			if(clipName == "rifle_walk")
			{
				_playerArm_left.transform.localEulerAngles=new Vector3(_playerArm_left.transform.localEulerAngles.x, -(joystickY-20f), _playerArm_left.transform.localEulerAngles.z);
			}
			else if (clipName == "rifle_idle_custom")
			{
				_playerArm_left.transform.localEulerAngles=new Vector3(_playerArm_left.transform.localEulerAngles.x, -joystickY, _playerArm_left.transform.localEulerAngles.z);
			}
		}
		}
	}

	/// <summary>
	/// Fires one volley of bulletAmountPerShot bullets with a wait after each, keeping shootEnabled
	/// cleared for its whole length so volleys never overlap.
	/// </summary>
	IEnumerator shootBullet()
	{
		if(shootEnabled)
		{	
			shootEnabled=false;
			_playerController.handleSlowMo(); 

			 animClipName = _animator.GetCurrentAnimationClipState(0).Length>0 ?_animator.GetCurrentAnimationClipState(0)[0].clip.name: string.Empty;

			// Reset per volley so the shotgun clip plays at most once for all five pellets.
			shotgun_audio_played = false;
			// The bound is read on each pass, so when setGun runs inside the loop and drops it to
			// 1, the rest of the volley is cut short, as when fastsingle's eight-bullet burst
			// empties the gun.
			for(int i = 0; i < bulletAmountPerShot; i++)
			{
				totalBullets --;

				// Spawned bulletSpacer units ahead of the weapon along its forward axis: 1 for
				// most guns, 2 for the bazooka.
				bullet = pool.Spawn
					(bulletToBeUsed.transform, playerWeapon.transform.position + (bulletSpacer*playerWeapon.transform.forward), new Quaternion(0,0,playerWeapon.transform.localRotation.z,0)).gameObject;
				
				if(Game_State.player_gun_spread)
				{
					// This is the weapon's own Transform: it turns for this bullet and back after it.
					// Integer division makes 5 bullets fly at 8, 4, 0, -4, -8 degrees.
					Transform forwardMov = playerWeapon.transform;
					Quaternion weaponRotation = forwardMov.rotation;
					forwardMov.eulerAngles = new Vector3(forwardMov.eulerAngles.x+(bulletAmountPerShot/2-i)*4, forwardMov.eulerAngles.y, forwardMov.eulerAngles.z);
					// Force is divided by the time scale, so the push grows in slow motion: at 0.5
					// it is 2600 instead of 1300.
					bullet.rigidbody2D.AddForce(forwardMov.forward*(bulletSpeed/Time.timeScale));
					forwardMov.rotation = weaponRotation;
				}
				else if(Game_State.player_gun_bazooka)
				{
					// The bazooka round is turned to lie along the shot, mirrored by 180 degrees
					// when the character faces left.
					if(_playerController.GetMotor().m_faceRight == true)
					{
						bullet.transform.eulerAngles=new Vector3(0, 0, -playerWeapon.transform.eulerAngles.x);
					}
					else
					{
						bullet.transform.eulerAngles=new Vector3(0, 0, playerWeapon.transform.eulerAngles.x+180);
					}
					// The bazooka's speed of 10 times 250 gives a push of 2500 at normal time.
					bullet.rigidbody2D.AddForce(playerWeapon.transform.forward*(bulletSpeed*250/Time.timeScale));
				}
				else
				{
					bullet.rigidbody2D.AddForce(playerWeapon.transform.forward*(bulletSpeed/Time.timeScale));
				}
	
				shootBullet_PreShoot();

				if(Game_State.player_gun_single || Game_State.player_gun_fastsingle)
				{
					_audioSource.PlayOneShot(audioShoot);
				}
				else if(Game_State.player_gun_spread)
				{
					if(shotgun_audio_played==false)
					{_audioSource.PlayOneShot(audioShoot_shotgun);
					}

					shotgun_audio_played=true;

				}

		// Checked against the clip read at the start of the volley, so every bullet of it replays
		// Shoot and schedules the return to Stand.
		if(animClipName == "rifle_shoot_custom")
		{
			_animator.Play("Shoot");
			StartCoroutine(shootAnimDone());
		}

				// Unlimited guns sit at -100 or below, so the counter text is only updated for
				// pickup weapons.
				if(totalBullets>0)
				{_gui_bulletsleft_textmesh.text = totalBullets.ToString();}

				// Only a pickup weapon can land in -10..0, since the single gun counts down from
				// -100 and never reaches it; fastsingle, starting at 200, hits 0 on its 200th
				// bullet and reverts here.
				if(totalBullets<1 && totalBullets >= -10)
				{
					Game_State.player_gun_single = true;
					Game_State.player_gun_fastsingle = false;
					Game_State.player_gun_spread = false;
					Game_State.player_gun_bazooka = false;
					totalBullets = -100;
					setGun();
				}

				// WaitForSeconds uses scaled time, so multiplying by the time scale keeps the gap
				// at bulletTimout real seconds, such as 0.05 for fastsingle at any slow motion.
				yield return new WaitForSeconds(bulletTimout*Time.timeScale);
			}

			if(Game_State.player_gun_spread)
			{_audioSource.PlayOneShot(audioShoot);}


			shootEnabled=true;
		}
	}

	/// <summary>
	/// Puts the animator back in Stand half a fire interval after a shoot animation starts.
	/// </summary>
	IEnumerator shootAnimDone()
	{
		yield return new WaitForSeconds((bulletTimout/2)*Time.timeScale);
		_animator.Play("Stand");
	}

	/// <summary>
	/// Shows the muzzle effect for half a fire interval; in joystick mode onUpdate applies recoil
	/// while it is on.
	/// </summary>
	void shootBullet_PreShoot()
	{
		shootEffect.SetActive(true);
		StartCoroutine(destroyBulletPre());
	}
	
	IEnumerator destroyBulletPre()
	{
		yield return new WaitForSeconds((bulletTimout/2)*Time.timeScale);
		shootEffect.SetActive(false);
	}

	/// <summary>
	/// Each flag switches its own model and effect; the blocks below then load that weapon's stats,
	/// and if more than one flag were set, the later block would win.
	/// </summary>
	public void setGun()
	{
		_playerGun_single.SetActive(Game_State.player_gun_single);
		_playerGun_fastsingle.SetActive(Game_State.player_gun_fastsingle);
		_playerGun_spread.SetActive(Game_State.player_gun_spread);
		_playerGun_bazooka.SetActive(Game_State.player_gun_bazooka);

		_playerGun_single_effect.SetActive(Game_State.player_gun_single);
		_playerGun_fastsingle_effect.SetActive(Game_State.player_gun_fastsingle);
		_playerGun_spread_effect.SetActive(Game_State.player_gun_spread);
		_playerGun_bazooka_effect.SetActive(Game_State.player_gun_bazooka);
	
	if(Game_State.player_gun_single)
	{
		bulletTimout=0.1f;
		bulletAmountPerShot=1;
		totalBullets=-100;
		bulletDamage=1;
		bulletSpeed = 1300;
		bulletSpacer = 1;

		shootEffect = _playerGun_single_effect;
		bulletToBeUsed=playerWeaponBullet_single;
	}
		
	
		if(Game_State.player_gun_fastsingle)
		{
			bulletTimout=0.05f;
			bulletAmountPerShot=8;
			totalBullets=200;
			bulletDamage=1;
			bulletSpeed = 1300;
			bulletSpacer = 1;
			
			shootEffect = _playerGun_fastsingle_effect;
			bulletToBeUsed=playerWeaponBullet_single;
		}
		
		if(Game_State.player_gun_spread)
		{
			bulletTimout=0f;
			bulletAmountPerShot=5;
			totalBullets=100;
			bulletDamage=1;
			bulletSpeed = 1300;
			bulletSpacer = 1;
			
			shootEffect = _playerGun_spread_effect;
			bulletToBeUsed=playerWeaponBullet_spread;
		}
		
		if(Game_State.player_gun_bazooka)
		{
			bulletTimout=0.3f;
			bulletAmountPerShot=1;
			totalBullets=30;
			bulletDamage=5;
			// Kept low because shootBullet multiplies the bazooka's speed by 250.
			bulletSpeed = 10;
			bulletSpacer = 2;
			
			shootEffect = _playerGun_bazooka_effect;
			bulletToBeUsed=playerWeaponBullet_bazooka;
		}


		// Written before the check, so the text is current even while the counter is hidden.
		_gui_bulletsleft_textmesh.text = totalBullets.ToString();
		if(totalBullets<=-100)
		{
			_gui_bulletsleft.SetActive(false);
			_gui_bulletsleft_textmesh.text = totalBullets.ToString();
		}
		else
		{
			_gui_bulletsleft.SetActive(true);
		}

		// playOnAwake makes the particles restart each time shootBullet_PreShoot activates the
		// effect, which stays hidden until the next shot.
		shootEffect.GetComponent<ParticleSystem>().playOnAwake = true;
		shootEffect.SetActive(false);
	}
}

/*
 * Draws a screen-sized quad centred on the main camera and animates its shader _Alpha with two
 * independent state machines stepped in UpdateCall by MainScript._dt. In the transition machine,
 * startFadeIn raises alpha from 0 to 1, optionally fading music. It then waits until
 * _fadeoutCompleted is set elsewhere, calls startFadeOut(60), hides the renderer at the end and
 * calls GBV._GBV._rm.AfterFadeIn. In the script machine, FadeIn and FadeOut come from scripts, and
 * each finishes by calling ScriptManager.stopBlocking. DirtyStart must run first to fetch the
 * audio source and build the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeToBlack : BaseObjectClass {
	private AudioSource musicSource;
    public static bool fadeOutMusic;
	public bool fadeIn = false;
	public bool fadeOut = false;
	public float fadeTimer = 0;
	public float fadeDTtimer = 0;
	private float alpha = 0;
	private float musicVolume = 1f;
	public bool wait = false;
	

	public bool _on;
	public bool _forfunctionFadeIn;
	public bool _forfunctionFadeOut;
	private float _forfunctionFadeTimer = 0;
	private float _forfunctionFadeDTtimer = 0;
	private float _forfunctionAlpha = 0;
	public bool _forfunctionWait = false;
	public bool _forfunctionOn;
	public bool _fadeoutCompleted;
	public bool fadeInInstant=false;

    public void DirtyStart()
    {
		musicSource = GameObject.Find ("Audio").GetComponent<AudioSource>();
		musicVolume = musicSource.volume;
		_renderLayer = RenderLayer.FADETOBLACK;
		transform.position = new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y, transform.position.z);
		Vector3[] vertices = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		int[] indices = new int[6];

		// The quad spans the screen's pixel width and height, centred on its local origin.
		float xMin = Screen.width*0.5f*-1;
		float xMax = Screen.width*0.5f;
		float yMin = Screen.height*0.5f*-1;
		float yMax = Screen.height*0.5f;

		vertices[0] = new Vector3(
			xMin,	yMin	);
		vertices[1] = new Vector3(
			xMax,	yMin	);
		vertices[2] = new Vector3(
			xMax,	yMax	);
		vertices[3] = new Vector3(
			xMin,	yMax	);
		uvs[0] = new Vector2(0,0);
		uvs[1] = new Vector2(1,0);
		uvs[2] = new Vector2(1,1);
		uvs[3] = new Vector2(0,1);
		indices[0] = 0;
		indices[1] = 1;
		indices[2] = 2;
		indices[3] = 0;
		indices[4] = 2;
		indices[5] = 3;

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles= indices;
		mesh.uv = uvs;
		GetComponent<MeshFilter>().mesh = mesh;
		fadeIn = false;
		fadeOut = false;
		alpha = 0;

		// The first fade-in after start-up does not show the hourglass.
		ForceHourGlassOff ();
    }

	private bool forceHourGlassOff=false;


    public void UpdateCall()
	{
		if(fadeIn)
		{
			if(!fadeInInstant)
			{
				fadeDTtimer+=MainScript._dt;
				// Alpha is elapsed time over duration; halfway through a 0.6 s fade it is 0.5.
				alpha = fadeDTtimer/fadeTimer;
				if(fadeOutMusic&&!Audio.instance.disableMusic)
				{	
					// Music volume falls as alpha rises, so it reaches zero when the screen is
					// fully covered.
					musicVolume = 1.0f-(fadeDTtimer/fadeTimer);
					musicSource.volume = musicVolume;
				}
				if(MainScript.instance._gameJustStarted)
				{
					//force alpha, checking of fadeDTtimer>fadeTimer causes weird bugs on the JS code
					this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",1f);
				}
				else
				{
					this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",alpha);
				}
			}

			if(fadeDTtimer>=fadeTimer)
			{
				// On completion the hourglass appears on mobile unless it was forced off, and the
				// machine moves to the wait state with music stopped if it was fading.
				if(!forceHourGlassOff&&MainMenuController.instance.isMobileDevice)
				{
					MainScript.instance.hourGlass.enabled=true;
				}
				fadeIn = false;
				fadeOut = true;
				fadeDTtimer = 0;
				this._fadeoutCompleted = false;
				wait = true;
				if(fadeOutMusic)
				{
					fadeOutMusic = false;
					if(!Audio.instance.disableMusic)
					{
						musicVolume = 1f;
					}
					
					musicSource.Stop ();
				}
			}
		}
		else if(wait)
		{
			// The overlay stays opaque until other code sets _fadeoutCompleted, then fades out
			// over startFadeOut(60), which is 0.6 s.
			if(this._fadeoutCompleted)
			{
				fadeTimer = 0;
				this.wait = false;
				this.startFadeOut(60);
			}
		}
		else if(fadeOut)
		{
			if(!fadeInInstant)
			{
				fadeDTtimer+=MainScript._dt;
				alpha = 1-(fadeDTtimer/fadeTimer);
				this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",alpha);
			}
			
			if(fadeDTtimer>=fadeTimer)
			{
				fadeOut = false;
				fadeDTtimer = 0;
				this.renderer.enabled = false;
				GBV._GBV._rm.AfterFadeIn();
			}
		}

		
		// An instant fade pins alpha at 0.5 every frame, and the timed branches above skip their
		// alpha updates.
		if(this.fadeInInstant)
		{
			this.alpha = 0.5f;
			this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",alpha);
		}


		//script commands:
		if(_forfunctionFadeIn)
		{
			_forfunctionFadeDTtimer+=MainScript._dt;
			_forfunctionAlpha = _forfunctionFadeDTtimer/_forfunctionFadeTimer;
			this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",_forfunctionAlpha);
			

			// After a script fade-in, the overlay is held by _forfunctionWait until
			// startFadeOutScript clears it.
			if(_forfunctionFadeDTtimer>=_forfunctionFadeTimer)
			{
				_forfunctionFadeIn = false;
				_forfunctionFadeDTtimer = 0;
				this._forfunctionWait = true;
				ScriptManager._sm.stopBlocking(this.name);
			}
		}
		else if(this._forfunctionWait)
		{
		}
		else if(this._forfunctionFadeOut)
		{
			_forfunctionFadeDTtimer+=MainScript._dt;
			_forfunctionAlpha = 1-(_forfunctionFadeDTtimer/_forfunctionFadeTimer);
			this.GetComponent<MeshRenderer>().material.SetFloat ("_Alpha",_forfunctionAlpha);

			
			if(_forfunctionFadeDTtimer>=_forfunctionFadeTimer)
			{
				_forfunctionFadeOut = false;
				_forfunctionFadeIn = false;
				_forfunctionFadeDTtimer = 0;
				this._forfunctionWait = false;
				this.renderer.enabled = false;

				ScriptManager._sm.stopBlocking(this.name);
			}		
		}
    }

	public void ForceHourGlassOff()
	{
		forceHourGlassOff = true;
	}
	
	public void startFadeIn(float time)
	{
		if(!this.fadeInInstant)
		{
			this.renderer.enabled = true;
		}


		// time is in sixtieths, so 60 gives 0.6 s and 30 gives 0.3 s.
		this.fadeTimer = ((time/60f)*0.6f);
		this.fadeDTtimer = 0;
		this.fadeIn = true;
		this.alpha = 0f;

		GBV._GBV.characters.ClearSpeechBubbles ();

	}

	public void startFadeOut(float time)
	{
		// Fading out hides the hourglass and re-arms it for the next fade-in.
		MainScript.instance.hourGlass.enabled = false;
		forceHourGlassOff = false;

		this.fadeTimer = ((time/60f)*0.6f);

		this.fadeDTtimer = 0;

		this.fadeOut = true;
		this.alpha = 1f;
	}
	
	public void startFadeInScript(float time)
	{
		// A larger time gives a shorter script fade: 0 gives 0.6 s, 30 gives 0.3 s, and 60 gives
		// 0, which completes on the next update.
		this._forfunctionFadeTimer = 0.6f-(time/60f)*0.6f; //t/60f = time, 0.6f-(t/60f) = how long to wait before starting to fadeout
		this._forfunctionFadeDTtimer = 0;
		this._forfunctionFadeIn = true;
		this._forfunctionAlpha = 0;
		this._forfunctionWait = false;
		this.renderer.enabled = true;
	}
	
	public void startFadeOutScript(float time)
	{
		this._forfunctionFadeTimer = 0.6f-(time/60f)*0.6f; //t/60f = time, 0.6f-(t/60f) = how long to wait before starting to fadeout
		this._forfunctionFadeDTtimer = 0;
		this._forfunctionFadeOut = true;
		this._forfunctionAlpha = 1;
		this._forfunctionWait = false;
		this._forfunctionFadeIn = false;
	}
	
	public void FadeOut (List<string> prams)
	{
		// The script parameter must parse as an integer.
		this.startFadeOutScript(int.Parse(prams[0]));
	}
	
	
	public void FadeIn (List<string> prams)
	{
		this.startFadeInScript(int.Parse(prams[0]));
	}
}

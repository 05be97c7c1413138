using UnityEngine;


/// <summary>
/// Scrolls one texture of the material with one or two sine waves, and can also pulse its alpha.
/// </summary>
public class MovingWater : MonoBehaviour
{
	private Material SelfMaterial;	//Material associated with the water that is moving
	private Color SelfColor;		//Color of our water material
	
	public bool secondMaterial = false;
	
	public bool bumpMaterial = false;

	
	public Vector2 SineAmplitudeXY = new Vector2(0.0f, 0.06f);	//Amplitude of our primary, larger sine wave that controlls the water movements in both X and Y directions
	public Vector2 SinePeriodXY = new Vector2(0.2f, 0.28f);	//Frequency(Period) of our primary, larger sine wave that controlls the water movements in both X and Y directions
	public Vector2 SineOffsetXY = Vector2.zero;	//Offset of our primary, larger sine wave that controlls the water movements in both X and Y directions
	
	public bool UseSecondSineWave = true;	//If set, we'll use secondary sine wave that will superimpose over our primary sine wave. 
	public Vector2 SineAmplitudeXY2 = new Vector2( -0.1f, -0.07f);	//Amplitude of our secondary, smaller sine wave that will superimpose over our primary sine wave and controlls the water movements in both X and Y directions
	public Vector2 SinePeriodXY2 = new Vector2(0.22f, 0.24f);	//Frequency(Period) of our secondary, smaller sine wave that will superimpose over our primary sine wave and controlls the water movements in both X and Y directions
	public Vector2 SineOffsetXY2 = Vector2.zero;	//Offset of our secondary, smaller sine wave that will superimpose over our primary sine wave and controlls the water movements in both X and Y directions

	public bool ChangeTransparency = true;	//If set, the transparency of our water will be changed allong the sine wave we have set up;
	public float TransparencyAmplitude = 0.074f;	//Amplitude of our transparency sine wave
	public float TransparencyPeriod = 1.0f;			//Period/Frequency of our transparency sine wave
	public float TransparencyOffset = 0.6f;			//Offset of our transparency sine wave
	
	void Awake()
	{
		//Acquire SelfMaterial and SelfColor
		SelfMaterial = renderer.material;
	
		if(SelfMaterial)
		{
			//No need to do color manipullation if we're not going to change the transparency
			if(ChangeTransparency && SelfMaterial.HasProperty("_Color"))
			{	
				SelfColor = SelfMaterial.color;
			}
		}
		else
		{	//That... isn't supposed to happen... Some kind of water material is supposed to be there...
			Debug.LogWarning("Failed to find a water material for MovingWater!", gameObject);
		}
	
	}
	
	// Update is called once per frame
	void Update()
	{
		//In case we didn't find our material...
		if(!SelfMaterial)
		{
			return;
		}
	
		float CurrentTime = Time.time;	//Getting the time to pass into our Sine function
		//Getting our movement wave sizes
		Vector2 MoveAmount = new Vector2( Mathf.Sin(CurrentTime * SinePeriodXY.x ) * ( SineAmplitudeXY.x / transform.localScale.x ) + SineOffsetXY.x, 
										 Mathf.Cos(CurrentTime * SinePeriodXY.y ) * ( SineAmplitudeXY.y / transform.localScale.y ) + SineOffsetXY.y );
		
		//Getting our secondary sine wave if it's on
		if(UseSecondSineWave)
		{
			MoveAmount = new Vector2 (MoveAmount.x + Mathf.Sin(CurrentTime * SinePeriodXY2.x ) * ( SineAmplitudeXY2.x / transform.localScale.x ) + SineOffsetXY2.x, 
									  MoveAmount.y + Mathf.Cos(CurrentTime * SinePeriodXY2.y ) * ( SineAmplitudeXY2.y / transform.localScale.y ) + SineOffsetXY2.y);
		}
		
		//Setting our new texture offset
		if ( secondMaterial )
		{
			SelfMaterial.SetTextureOffset("_Texture2", new Vector2(MoveAmount.x, MoveAmount.y) );
		}
		else if ( bumpMaterial )
		{
			SelfMaterial.SetTextureOffset("_DistortionMap1", new Vector2(MoveAmount.x, MoveAmount.y) );	
		}
		else
		{
			SelfMaterial.SetTextureOffset("_Texture1", new Vector2(MoveAmount.x, MoveAmount.y) );
		}
		
		
		if (ChangeTransparency)
		{
			//Getting our transparency value
			float CurrentTrasnparency = Mathf.Sin(CurrentTime * TransparencyPeriod) * TransparencyAmplitude + TransparencyOffset;
			
			//Assigning transparency to our color
			SelfColor.a = CurrentTrasnparency;
		
			//Assigning our color to our material
			SelfMaterial.color = SelfColor;
		}
	}

}

/*
 * Switches the Image on the same GameObject between the material it had when first read and a
 * grayscale material built from grayscaleShader. Both the Image property and Start find the Image
 * and record its material the first time, and the grayscale material is created once and then
 * reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayscaleImage : MonoBehaviour 
{
	protected Image image;
	
	public Shader grayscaleShader;
	protected Material defaultMaterial;
	protected Material grayscaleMaterial;

	protected Image Image
	{
		get 
		{
			if( !image )
			{
				image = GetComponent<Image>();
			}

			// The default material is recorded only once, so SetFullColor and ChangeColor restore
			// whatever the Image had on its first access, not any material assigned later.
			if( image && !defaultMaterial )
			{
				defaultMaterial = image.material;
			}

			return image; 
		}
	}

	protected Material GrayscaleMaterial
	{
		get
		{
			if( !grayscaleMaterial )
			{
				grayscaleMaterial = new Material( grayscaleShader );
			}

			return grayscaleMaterial;
		}
	}

	protected void Start()
	{
		if( !image )
		{
			image = GetComponent<Image>();
		}

		if( image && !defaultMaterial )
		{
			defaultMaterial = image.material;
		}
		
		if( !grayscaleMaterial )
		{
			grayscaleMaterial = new Material( grayscaleShader );
		}
	}

	public void SetGrayscale( bool _value )
	{
		if( _value )
		{
			SetGrayscale();
		}
		else
		{
			SetFullColor();	
		}
	}
	
	public void SetGrayscale()
	{
		if( Image )
		{
			Image.material = GrayscaleMaterial;		
		}
	}
	
	public void SetFullColor()
	{
		if( Image )
		{
			Image.material = defaultMaterial;		
		}
	}
	
	public void ChangeColor()
	{
		if( Image )
		{
			// Any material other than the grayscale one, including one assigned elsewhere, counts
			// as full color, so the toggle switches it to grayscale.
			if( Image.material == GrayscaleMaterial )
			{
				Image.material = defaultMaterial;		
			}
			else
			{
				Image.material = GrayscaleMaterial;		
			}			
		}
	}
}

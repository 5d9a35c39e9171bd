using UnityEngine;


public class LandmarkColumn : MonoBehaviour
{

    private float groundHeight;

    /// <summary>
    /// Stays 0 until set, as does groundHeight, because the constructor touches neither.
    /// </summary>
    private float groungHeightOffset;
    private string lmName = "landmark";  //name of the landmark 
    double[] location = new double[2];   //a 2element array 
    private float sideLenght = 10f; //horizontal side lenght of the column 
    private float height = 120f; //vertical height of the column 
    /// <summary>
    /// Replaced by the constructor argument, which may be null.
    /// </summary>
    private string cRS = "WGS84"; // name of the CRS used for the location
    private string color = "white"; //color of the column 
    /// <summary>
    /// Initializes a new instance of the <see cref="LandmarkColumn"/> class.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="cRS">C RS.</param>
    public LandmarkColumn(double[] location, string cRS){
        // The caller's array is kept by reference, not copied, so later changes to it also change
        // this column's location.
        this.location = location;
        this.CRS = cRS; 
        this.Color = color;
    }

    //Getters and Setter
    public string LmName
    {
        get
        {
            return lmName;
        }
        set
        {
            lmName = value;
        }
    }
    public float GroundHeight
    {

        get
        {
            return groundHeight;
        }

        set
        {
            groundHeight = value;
        }
    }
    public float GroungHeightOffset
    {

        get
        {
            return groungHeightOffset;
        }

        set
        {
            groungHeightOffset = value;
        }
    }
    public double[] Location
    {

        get
        {
            // Returns the stored array itself, so writing into it changes the location without
            // going through the setter.
            return location;
        }

        set
        {
            location = value;
        }
    }
    public float SideLenght
    {

        get
        {
            return sideLenght;
        }

        set
        {
            sideLenght = value;
        }
    }
    public float Height
    {

        get
        {
            return height;
        }

        set
        {
            height = value;
        }
    }
    public string CRS
    {

        get
        {
            return cRS;
        }

        set
        {
            cRS = value;
        }
    }
    public string Color
    {

        get
        {
            return color;
        }

        set
        {
            color = value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads landmark columns and building facades from GML text resources.
/// </summary>
static class ParserGml
{
    private static readonly XNamespace gml = "http://www.opengis.net/gml";

    /// <summary>
    /// Each LandmarkColumn feature holds its name, side, height, ground heights, colour and a
    /// WGS84 point as "latitude longitude".
    /// </summary>
    public static List<LandmarkColumn> LoadLandMarksColumnsFromResource(string name)
    {
        List<LandmarkColumn> landmarks = new List<LandmarkColumn>();
        foreach (XElement feature in LoadFeatures(name, "LandmarkColumn"))
        {
            double[] latLon = ReadNumbers(feature.Descendants(gml + "pos").First().Value);
            LandmarkColumn lm = new LandmarkColumn(latLon, (string)feature.Descendants(gml + "Point").First().Attribute("srsName"));
            lm.LmName = (string)feature.Element("name");
            lm.SideLenght = (float)feature.Element("side");
            lm.Height = (float)feature.Element("height");
            lm.GroundHeight = (float)feature.Element("groundHeight");
            lm.GroungHeightOffset = (float)feature.Element("groundHeightOffset");
            lm.Color = (string)feature.Element("color");
            landmarks.Add(lm);
        }
        return landmarks;
    }

    /// <summary>
    /// Each BuildingFacade feature is one polygon ring of "E N H" vertices with its face id and
    /// building; polygons of the same face are triangulated and joined into one facade, whose
    /// vertices are ordered [E, H, N].
    /// </summary>
    public static List<BuildingFacade> LoadBuildingFacadesFromRerouce(string name)
    {
        List<BuildingFacade> facades = new List<BuildingFacade>();
        foreach (XElement feature in LoadFeatures(name, "BuildingFacade"))
        {
            string faceId = (string)feature.Element("faceId");
            string building = (string)feature.Element("building");
            BuildingFacade facade = facades.Find(f => f.Name == faceId && f.BuildingName == building);
            if (facade == null)
            {
                facade = new BuildingFacade();
                facade.Name = faceId;
                facade.BuildingName = building;
                facade.CRS = (string)feature.Descendants(gml + "Polygon").First().Attribute("srsName");
                facades.Add(facade);
            }

            double[] ring = ReadNumbers(feature.Descendants(gml + "posList").First().Value);
            // A closed ring repeats its first vertex at the end.
            int count = ring.Length / 3;
            if (ring[0] == ring[ring.Length - 3] && ring[1] == ring[ring.Length - 2] && ring[2] == ring[ring.Length - 1])
                count--;
            double[] coords = new double[3 * count];
            for (int i = 0; i < count; i++)
            {
                coords[3 * i] = ring[3 * i];
                coords[3 * i + 1] = ring[3 * i + 2];
                coords[3 * i + 2] = ring[3 * i + 1];
            }
            facade.addMoreToSameFace(coords, Triangulate(coords, count));
        }
        return facades;
    }

    /// <summary>
    /// Projects the polygon onto the plane it faces most (the axis of its largest Newell normal
    /// component is dropped) and triangulates it there.
    /// </summary>
    private static int[] Triangulate(double[] coords, int count)
    {
        double[] normal = new double[3];
        for (int i = 0; i < count; i++)
        {
            int j = (i + 1) % count;
            for (int axis = 0; axis < 3; axis++)
            {
                int a = (axis + 1) % 3, b = (axis + 2) % 3;
                normal[axis] += (coords[3 * i + a] - coords[3 * j + a]) * (coords[3 * i + b] + coords[3 * j + b]);
            }
        }
        int dropped = Array.IndexOf(normal, normal.OrderBy(component => Math.Abs(component)).Last());
        int u = (dropped + 1) % 3, v = (dropped + 2) % 3;

        // Offsets from the first vertex keep the large projected coordinates precise in float.
        Vector2[] points = new Vector2[count];
        for (int i = 0; i < count; i++)
            points[i] = new Vector2((float)(coords[3 * i + u] - coords[u]), (float)(coords[3 * i + v] - coords[v]));
        return new Triangulator(points).Triangulate();
    }

    /// <summary>
    /// An empty or unknown resource name throws.
    /// </summary>
    private static IEnumerable<XElement> LoadFeatures(string name, string featureType)
    {
        TextAsset resource = Resources.Load<TextAsset>(name);
        if (resource == null)
            throw new FileNotFoundException("No GML resource named '" + name + "'");
        return XDocument.Parse(resource.text).Descendants(featureType);
    }

    private static double[] ReadNumbers(string list)
    {
        return list.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
            .Select(number => double.Parse(number, CultureInfo.InvariantCulture)).ToArray();
    }
}

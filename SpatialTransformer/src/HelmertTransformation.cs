using Meta.Numerics.Matrices;
using System.Collections.Generic;
using System.Linq;
using Meta.Numerics;
using UnityEngine;
using System;

namespace SpatialTransformer{
    /// <summary>
    /// Fits local = s · Rᵀ · geo + t, with geographic points centred on their mean first. Call
    /// PrepareTransformation, then ComputeApproximateSolution, then CalculateParameters, in that
    /// order.
    /// </summary>
    public class HelmertTransformation
    {
        //// Parameters :
        //// sources = gps coordinates (x, y, z) 
        //// targets = local unity coordinates (x, y, z)
        //// translation_params = 3x1 matrix - [Δx, Δy, Δz] - estimated values for translation and 
        //// rotation for x, y, z axes
        //// scale_factor - like ratio between geographic and local coordinates
        //// rotationMatrix 3x3 - estimated radian rotation matrix - to estimate in iterations include
        //// degree-radian conversion DegCos, DegSin...

        public Vector3d meanGeographic;
        //// Maximum amount of iterations to run the adjustment
        public int _maxAdjustmentIterations = 500;
        //// [m]
        public double _scaleFactor = 0; // This factor converts the units of the local axis to the coordinate system such as meter
        /// <summary>
        /// HAcc and _PrevHAcc both start at +infinity; their difference is NaN, so the first
        /// Converged() check is false and at least one adjustment iteration always runs.
        /// </summary>
        public float HAcc = Single.PositiveInfinity;
        public float VAcc = 0;
        public float _PrevHAcc = Single.PositiveInfinity;
        public float _ConvergenceThreshold = 0.00001f;
        public List<Vector3d> _sourceGeographicObservationPoints = new List<Vector3d>();

        public List<Vector3> _targetLocalObservationPoints = new List<Vector3>();
        public ColumnVector _translationVector = new ColumnVector(3);

        public SquareMatrix _rotationMatrix = new SquareMatrix(3);

        // 3x1 matrix containing rotation angles between the axes
        /// Euler angles ( 0, 1, 2 ) correspond to rotation around x, y, z axes respectively
        public ColumnVector __rotationVector = new ColumnVector(3);
        /// <summary>
        /// Rotation angles are in degrees. Always assign a whole new vector through this setter,
        /// because writing single elements of the vector does not rebuild _rotationMatrix.
        /// </summary>
        public ColumnVector _rotationVector {
            get { return __rotationVector; } 
            set { 
                __rotationVector = value;
                _rotationMatrix[0, 0] = DegCos(__rotationVector[1])* DegCos(__rotationVector[2]);
                _rotationMatrix[0, 1] = (DegSin(__rotationVector[0]) * DegSin(__rotationVector[1]) * DegCos(__rotationVector[2]) + DegCos(__rotationVector[0]) * DegSin(__rotationVector[2]));
                _rotationMatrix[0, 2] = (-DegCos(__rotationVector[0]) * DegSin(__rotationVector[1]) * DegCos(__rotationVector[2]) + DegSin(__rotationVector[0]) * DegSin(__rotationVector[2]));
                _rotationMatrix[1, 0] = -DegCos(__rotationVector[1]) * DegSin(__rotationVector[2]);
                _rotationMatrix[1, 1] = (-DegSin(__rotationVector[0]) * DegSin(__rotationVector[1]) * DegSin(__rotationVector[2]) + DegCos(__rotationVector[0]) * DegCos(__rotationVector[2]));
                _rotationMatrix[1, 2] = (DegCos(__rotationVector[0]) * DegSin(__rotationVector[1]) * DegSin(__rotationVector[2]) + DegSin(__rotationVector[0]) * DegCos(__rotationVector[2]));
                _rotationMatrix[2, 0] = DegSin(__rotationVector[1]);
                _rotationMatrix[2, 1] = -DegSin(__rotationVector[0]) * DegCos(__rotationVector[1]);
                _rotationMatrix[2, 2] = DegCos(__rotationVector[0]) * DegCos(__rotationVector[1]); 
            } 
        }

        /// <summary>
        /// Stays at negative infinity until PrepareTransformation runs, and
        /// ComputeApproximateSolution copies it into the translation as the starting shift.
        /// </summary>
        public Vector3 TargetLocalObservationCentroid = Vector3.negativeInfinity;

        /// <summary>
        /// Convertes angle from Degrees to Radians 
        /// </summary>
        public double Rads(double angle_in_degrees)
        {
            return MyMathUtils.Rads(angle_in_degrees);
        }
        public double DegCos(double angle_in_degrees)
        {
            return Math.Cos(Rads(angle_in_degrees));
        }
        public double DegSin(double angle_in_degrees)
        {
            return Math.Sin(Rads(angle_in_degrees));
        }

        /// <summary>
        /// The dXdS, dYdS and dZdS partials read a column of the matrix, which matches the Rᵀ
        /// product used in TransformGeo2Local.
        /// </summary>
        public double dXdS(double x, double y, double z)
        {
            return _rotationMatrix[0, 0] * x + _rotationMatrix[1, 0] * y + _rotationMatrix[2, 0] * z;
        }
        public double dYdS(double x, double y, double z)
        {
            return _rotationMatrix[0, 1] * x + _rotationMatrix[1, 1] * y + _rotationMatrix[2, 1] * z;
        }
        public double dZdS(double x, double y, double z)
        {
            return _rotationMatrix[0, 2] * x + _rotationMatrix[1, 2] * y + _rotationMatrix[2, 2] * z;
        }
        /// <summary>
        /// Derivatives with respect to the three angles each include the current scale. They are
        /// taken in radians while the angles are stored in degrees, so each solved increment is in
        /// radians and is converted to degrees before it is added.
        /// </summary>
        public double dYdtheta0(double x, double y, double z)
        {
            return -_scaleFactor * (_rotationMatrix[0, 2] * x + _rotationMatrix[1, 2] * y + _rotationMatrix[2, 2] * z);
        }
        public double dZdtheta0(double x, double y, double z)
        {
            return _scaleFactor * (_rotationMatrix[0,1] * x + _rotationMatrix[1,1] * y + _rotationMatrix[2,1] * z);
        }
        public double dXdtheta1(double x, double y, double z)
        {
            return _scaleFactor * (-x*DegSin(_rotationVector[1])*DegCos(_rotationVector[2]) + y*DegSin(_rotationVector[1])*DegSin(_rotationVector[2]) + z*DegCos(_rotationVector[1]));
        }

        public double dYdtheta1(double x, double y, double z)
        {
            return _scaleFactor * (x*DegSin(_rotationVector[0])*DegCos(_rotationVector[1])*DegCos(_rotationVector[2]) - y*DegSin(_rotationVector[0])*DegCos(_rotationVector[1])*DegSin(_rotationVector[2]) + z*DegSin(_rotationVector[0])*DegSin(_rotationVector[1]));
        }
        public double dZdtheta1(double x, double y,double z)
        {
            return _scaleFactor * (-x*DegCos(_rotationVector[0])*DegCos(_rotationVector[1])*DegCos(_rotationVector[2]) + y * DegCos(_rotationVector[0]) * DegCos(_rotationVector[1]) * DegSin(_rotationVector[2]) - z * DegCos(_rotationVector[0]) * DegSin(_rotationVector[1]));
        }
        public double dXdtheta2(double x, double y, double z)
        {
            return _scaleFactor * (_rotationMatrix[1, 0] * x - _rotationMatrix[0, 0] * y);
        }
        public double dYdtheta2(double x, double y, double z)
        {
            return _scaleFactor * (_rotationMatrix[1, 1] * x - _rotationMatrix[0, 1] * y);
        }
        public double dZdtheta2(double x, double y, double z)
        {
            return _scaleFactor * (_rotationMatrix[1, 2] * x - _rotationMatrix[0, 2] * y);
        }

        /// <summary>
        /// Distance is measured from the first local point, and index 0 comes back when every point
        /// coincides. Throws if the list is empty.
        /// </summary>
        public int FindFurthestObservationPointIndex()
        {
            float maxDistance = Single.NegativeInfinity;
            int furthestObervationPointIndex = 0;

            Vector3 firstObservationPoint = this._targetLocalObservationPoints[0];
            for (int i = 0; i < this._targetLocalObservationPoints.Count; i++)
            {
                Vector3 B = this._targetLocalObservationPoints[i];
                float distance = (B-firstObservationPoint).magnitude;
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    furthestObervationPointIndex = i;
                }
            }
            return furthestObervationPointIndex;
        }

        /// <summary>
        /// An empty list gives N = 0, and the divisions then produce NaN components.
        /// </summary>
        public Vector3d MeanCoordinate3D(List<Vector3d> coordinates)
        {
            Vector3d mean = new Vector3d(0,0,0);
            int N = coordinates.Count;
            for (int i = 0; i < N; i++) mean += coordinates[i];
            mean.x /= N;
            mean.y /= N;
            mean.z /= N;

            return mean;
        }
        public Vector3 MeanCoordinate3(List<Vector3> coordinates)
        {
            Vector3 mean = new Vector3(0, 0, 0);
            int N = coordinates.Count;
            for (int i = 0; i < N; i++) mean += coordinates[i];
            mean.x /= N;
            mean.y /= N;
            mean.z /= N;

            return mean;
        }
        /// <summary>
        /// Stops once HAcc improves by less than the threshold. An increase in HAcc also gives a
        /// negative difference, so it ends the loop too.
        /// </summary>
        public virtual bool Converged()
        {
            return (this._PrevHAcc - this.HAcc < this._ConvergenceThreshold);
        }

        public virtual UnityEngine.Vector3 TransformGeo2Local(Vector3 geo_p_v3)
        {
            ColumnVector geo_p = new ColumnVector(new double[] { geo_p_v3.x, geo_p_v3.y, geo_p_v3.z });
            // Input is expected to be centred on meanGeographic, as the stored observation points
            // are.
            ColumnVector local_p = _scaleFactor * _rotationMatrix.Transpose() * geo_p + _translationVector;

            return new Vector3((float)local_p[0], (float)local_p[1], (float)local_p[2]);
        }

        public virtual Vector3d TransformLocal2Geo(Vector3 local_p_v3, bool addGeographicMean)
        {

            ColumnVector local_p = new ColumnVector(new double[] { local_p_v3.x, local_p_v3.y, local_p_v3.z });
            // Reverses TransformGeo2Local. A zero scale divides by zero here, producing
            // infinities, not an exception.
            ColumnVector geo_p = (1 / _scaleFactor) * _rotationMatrix.Transpose().Inverse() * (local_p - _translationVector);
            // The cast through float keeps only single precision, roughly seven significant
            // digits, before the mean is added back.
            Vector3d geo_p_v3 = new Vector3d((float)geo_p[0], (float)geo_p[1], (float)geo_p[2]);
            if (addGeographicMean)
            {
                return (geo_p_v3 + meanGeographic);
            }
            return geo_p_v3;
        }

        /// <summary>
        ///  For later convenience, the Euclidean distance between two vectors in 
        ///  the coordinate system is calculated and shown.
        ///  Approximation values for scale, rotation and shift are given
        /// </summary>
        public void ComputeApproximateSolution()
        {
            // SCALE:
            this._scaleFactor = 1; // this works and we did it during the calibration

            // ROTATION:
            int furthestObervationPointIndex = FindFurthestObservationPointIndex(); // A ideally is farthest from o in geocentric so that rays are least intersecting

            // The same index picks the furthest point from both lists, so the two lists must stay
            // in matching order.
            Vector3 firstGeographicObservationPoint = this._sourceGeographicObservationPoints[0].ToVector3();
            Vector3 furthestGeographicObservationPoint = this._sourceGeographicObservationPoints[furthestObervationPointIndex].ToVector3();

            Vector3 firstLocalObservationPoint = this._targetLocalObservationPoints[0];
            Vector3 furthestLocalObservationPoint = this._targetLocalObservationPoints[furthestObervationPointIndex];
            // SHIFT
            // Measures shifted by the centriod.
            this._translationVector = new ColumnVector(new double[] { this.TargetLocalObservationCentroid.x, this.TargetLocalObservationCentroid.y,this.TargetLocalObservationCentroid.z});
            Vector3 differenceGeo = furthestGeographicObservationPoint - firstGeographicObservationPoint;
            Vector2 differenceGeoXZ = new Vector2(differenceGeo.x, differenceGeo.z);

            Vector3 differenceLocal = furthestLocalObservationPoint - firstLocalObservationPoint;
            Vector2 differenceLocalXZ = new Vector2(differenceLocal.x, differenceLocal.z);

            // Only a yaw around the vertical axis is estimated, from the XZ directions of the
            // first-to-furthest vector in each system. For example, local (1,0) against geo (0,1)
            // gives 90 degrees.
            float angleRotationY = Vector2.SignedAngle(differenceLocalXZ, differenceGeoXZ);
            this._rotationVector = new ColumnVector(new double[] { 0, angleRotationY, 0 });
        }

        public virtual void ComputeAccuracy()
        {
            // Keeps the previous horizontal error so that Converged() can compare the two passes.
            this._PrevHAcc = HAcc;
            this.HAcc = 0;
            this.VAcc = 0;

            for (int j = 0; j < this._sourceGeographicObservationPoints.Count; j++)
            {
                Vector3 local_p1_v3 = this._sourceGeographicObservationPoints[j].ToVector3();
                Vector3 local_p2_v3 = this._targetLocalObservationPoints[j];

                //Hack: distance comparison is done in Unity, because in the form were Unity points
                Vector3 transformedLocalPoint = TransformGeo2Local(local_p1_v3);
                Vector3 obs = local_p2_v3 - transformedLocalPoint;
                // The horizontal error is the XZ distance, and y is treated as the vertical axis.
                HAcc += (float)Math.Sqrt(obs.x * obs.x + obs.z * obs.z);
                VAcc += Math.Abs(obs.y);
            }
            // at the beginning things starts as infinite and are distances are divided by the amount of points
            this.HAcc /= this._sourceGeographicObservationPoints.Count;
            this.VAcc /= this._sourceGeographicObservationPoints.Count;
        }

        /// <summary>
        ///  Solution of the differential equation
        /// </summary>
        public void CalculateParameters()
        {
            // Each pass linearises around the current parameters and solves for corrections, not
            // for absolute values.
            int j = 0;
            // Relies to AT LEAST 3 ground control points
            int N = _sourceGeographicObservationPoints.Count;

            // loop stops when the accuracy improvement between iterations stops improving
            while (!Converged() && j < _maxAdjustmentIterations)
            {
                j += 1;
                Console.WriteLine("Iteration: " + j.ToString());
                //Initialization of matrices
                double[,] designMatrixA = new double[3 * N, 7];
                double[] observationsMatrix = new double[3 * N];
                for (int i = 0; i < this._sourceGeographicObservationPoints.Count; i++)
                {
                    // double array is x,y,z geo coordinated and the associated
                    //Iteration
                    Vector3d obs1 = this._sourceGeographicObservationPoints[i];
                    double x = obs1.x;
                    double y = obs1.y;
                    double z = obs1.z;   
                   

                    // Fyll i del-a-dell-a dX/ds
                    designMatrixA[3 * i, 0] = dXdS(x, y, z); // X
                    // The x row has no theta0 term in this parametrisation.
                    designMatrixA[3 * i, 1] = 0; //dXdTheta0
                    designMatrixA[3 * i, 2] = dXdtheta1(x, y, z); // dXdTheta1
                    designMatrixA[3 * i, 3] = dXdtheta2(x, y, z);// dXdTheta2
                    designMatrixA[3 * i, 4] = 1;// dXdtx
                    designMatrixA[3 * i, 5] = 0;// dXdty
                    designMatrixA[3 * i, 6] = 0;// dXdtz

                    // dY/ds        
                    designMatrixA[3 * i + 1, 0] = dYdS(x, y, z);
                    designMatrixA[3 * i + 1, 1] = dYdtheta0(x, y, z);
                    designMatrixA[3 * i + 1, 2] = dYdtheta1(x, y, z);
                    designMatrixA[3 * i + 1, 3] = dYdtheta2(x, y, z);
                    designMatrixA[3 * i + 1, 4] = 0;
                    designMatrixA[3 * i + 1, 5] = 1;
                    designMatrixA[3 * i + 1, 6] = 0;
                    // dZdS
                    designMatrixA[3 * i + 2, 0] = dZdS(x, y, z);
                    designMatrixA[3 * i + 2, 1] = dZdtheta0(x,y, z);
                    designMatrixA[3 * i + 2, 2] = dZdtheta1(x, y, z);
                    designMatrixA[3 * i + 2, 3] = dZdtheta2(x, y, z);
                    designMatrixA[3 * i + 2, 4] = 0;
                    designMatrixA[3 * i + 2, 5] = 0;
                    designMatrixA[3 * i + 2, 6] = 1;


                    // compute deviation in the Ä linear equation
                    // devitation is defined as the actual unit ground control points x,y,z coordinates (AKA Local or "Unity" coordinates)
                    // minus
                    // the target coordinates (converted from geographic to unity coordinates)                                                

                    // Local Observation point is actually the Ground Truth it is created by the researcher
                    Vector3 observationLocalPoint = _targetLocalObservationPoints[i];
                    Vector3 geoPoint = TransformGeo2Local(obs1.ToVector3());

                    // The misclosure is observed minus predicted, so adding the solved unknowns
                    // moves the prediction toward the observations.
                    observationsMatrix[3 * i] = observationLocalPoint[0] - geoPoint[0];
                    observationsMatrix[3 * i + 1] = observationLocalPoint[1] - geoPoint[1];
                    observationsMatrix[3 * i + 2] = observationLocalPoint[2] - geoPoint[2];

                }

                RectangularMatrix matrix_A = new RectangularMatrix(designMatrixA);
                ColumnVector vector_l = new ColumnVector(observationsMatrix);

                try
                {
                    // Normal equations, (AᵀA)⁻¹Aᵀl. Points that are collinear or coincident make
                    // AᵀA singular.
                    ColumnVector unknowns = ((SquareMatrix)(matrix_A.Transpose() * matrix_A)).Inverse() * matrix_A.Transpose() * vector_l;
                    this._scaleFactor = this._scaleFactor + unknowns[0];
                    // Angles stay within (-360, 360). C# % keeps the sign, so negative angles stay
                    // negative.
                    this._rotationVector = new ColumnVector(new double[] { ( _rotationVector[0] + MyMathUtils.Degs(unknowns[1])) % 360, ( _rotationVector[1] + MyMathUtils.Degs(unknowns[2])) % 360, ( _rotationVector[2] + MyMathUtils.Degs(unknowns[3])) % 360 });
                    this._translationVector = new ColumnVector(new double[] { _translationVector[0] + unknowns[4], _translationVector[1] + unknowns[5], _translationVector[2] + unknowns[6] });
                }
                catch (System.DivideByZeroException)
                {
                    Console.WriteLine("Division by Zero!");
                }
                this.ComputeAccuracy();
            }

        }
        public void PrepareTransformation(List<Vector3> localUnityPoints, List<Vector3d> gpsPoints)
        {
            // The mean is kept so that TransformLocal2Geo can add it back. The two lists must be
            // the same length and in matching order.
            meanGeographic = MeanCoordinate3D(gpsPoints);
            List<Vector3d> geoPointsZeroCentered = new List<Vector3d>();
            for (int i = 0; i < gpsPoints.Count; i++)
            {
                geoPointsZeroCentered.Add(gpsPoints[i] - meanGeographic);
            }
            TargetLocalObservationCentroid = MeanCoordinate3(localUnityPoints);
            this._sourceGeographicObservationPoints = geoPointsZeroCentered;
            // This stores the caller's list itself, not a copy.
            this._targetLocalObservationPoints = localUnityPoints;
        }
        public ColumnVector GetTransformationParameters()
        {
            ColumnVector TransformationParameters = new ColumnVector(new double[] {
                _scaleFactor, // scale factor
                _rotationVector[0], // x-axis rotation
                _rotationVector[1], // y-axis rotation
                _rotationVector[2], // z-axis rotation
                _translationVector[0], // x-axis translation
                _translationVector[1], // y-axis translation
                _translationVector[2]});
                
                
            return TransformationParameters;
        }

    }
}

// Stand-in for the Meta.Numerics package, which no registry here serves: the matrix and vector
// members HelmertTransformation calls, each handing the work to the served MathNet.Numerics package.
using System;
using MathNet.Numerics.LinearAlgebra;

namespace Meta.Numerics.Matrices
{
    /// <summary>Any matrix; products of two matrices give a rectangular matrix.</summary>
    public abstract class AnyRectangularMatrix
    {
        internal readonly Matrix<double> Store;

        internal AnyRectangularMatrix(Matrix<double> store)
        {
            Store = store;
        }

        public double this[int r, int c]
        {
            get { return Store[r, c]; }
            set { Store[r, c] = value; }
        }

        /// <summary>
        /// A product of two SquareMatrix values also comes back as a RectangularMatrix here,
        /// whereas Meta.Numerics gives a SquareMatrix for that case.
        /// </summary>
        public static RectangularMatrix operator *(AnyRectangularMatrix a, AnyRectangularMatrix b)
        {
            // Operands whose sizes do not fit throw MathNet's ArgumentException here rather than
            // the DimensionMismatchException that Meta.Numerics raises.
            return new RectangularMatrix(a.Store * b.Store);
        }

        public static ColumnVector operator *(AnyRectangularMatrix a, ColumnVector v)
        {
            return new ColumnVector(a.Store * v.Store);
        }
    }

    public class RectangularMatrix : AnyRectangularMatrix
    {
        internal RectangularMatrix(Matrix<double> store) : base(store) { }

        public RectangularMatrix(double[,] entries) : base(Matrix<double>.Build.DenseOfArray(entries)) { }

        public RectangularMatrix Transpose() => new RectangularMatrix(Store.Transpose());

        /// <summary>Throws InvalidCastException unless the matrix has as many rows as columns.</summary>
        public static explicit operator SquareMatrix(RectangularMatrix m)
        {
            if (m.Store.RowCount != m.Store.ColumnCount)
                throw new InvalidCastException("The matrix is not square.");
            return new SquareMatrix(m.Store.Clone());
        }
    }

    public class SquareMatrix : AnyRectangularMatrix
    {
        internal SquareMatrix(Matrix<double> store) : base(store) { }

        public SquareMatrix(int dimension) : base(Matrix<double>.Build.Dense(dimension, dimension)) { }

        public SquareMatrix Transpose() => new SquareMatrix(Store.Transpose());

        /// <summary>Throws DivideByZeroException when the matrix is singular.</summary>
        public SquareMatrix Inverse()
        {
            if (Store.LU().Determinant == 0.0)
                throw new DivideByZeroException("The matrix is singular.");
            return new SquareMatrix(Store.Inverse());
        }

        public static SquareMatrix operator *(double a, SquareMatrix m)
        {
            return new SquareMatrix(a * m.Store);
        }
    }

    public class ColumnVector
    {
        internal readonly Vector<double> Store;

        internal ColumnVector(Vector<double> store)
        {
            Store = store;
        }

        public ColumnVector(int dimension) : this(Vector<double>.Build.Dense(dimension)) { }

        public ColumnVector(double[] entries) : this(Vector<double>.Build.DenseOfArray((double[])entries.Clone())) { }

        public double this[int i]
        {
            get { return Store[i]; }
            set { Store[i] = value; }
        }

        public static ColumnVector operator +(ColumnVector a, ColumnVector b) => new ColumnVector(a.Store + b.Store);

        public static ColumnVector operator -(ColumnVector a, ColumnVector b) => new ColumnVector(a.Store - b.Store);
    }
}

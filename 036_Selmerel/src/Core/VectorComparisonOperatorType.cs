namespace Selmerel.Core
{
	/// <summary>
	/// Enumeration for different types of vector comparison operators.
	/// </summary>
	/// <remarks>
	/// This enum is used to define the distance or dissimilarity measure between two vectors.
	/// Each value represents a different method for calculating the distance or dissimilarity.
	/// </remarks>
	public enum VectorComparisonOperatorType
	{
		/// <summary>
		/// Measures the cosine of the angle between two vectors. A value of 1 means the vectors are identical, 
		/// while a value of 0 means they are orthogonal (i.e., at a 90-degree angle from each other).
		/// </summary>
		CosineSimilar = 27,

		/// <summary>
		/// Measures the square root of the sum of the squares of the differences between corresponding elements of two vectors. 
		/// This is also known as the Euclidean norm or L2 norm.
		/// </summary>
		EuclideanDistance = 28,

		/// <summary>
		/// Measures the negative of the inner product of two vectors. The inner product of two vectors is the sum of the products 
		/// of their corresponding elements.
		/// </summary>
		NegativeInnerProduct = 29,

		/// <summary>
		/// Measures the Euclidean distance (or L2 norm) between two vectors. The L2 distance is the square root of the sum of the squares 
		/// of the differences between corresponding elements of the two vectors.
		/// </summary>
		L2Distance = 30,
	}
}

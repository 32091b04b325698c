/*
 * Models C-style pointer access over a byte buffer. Each instance pairs the array with a start
 * offset, and the indexers, memset and memcpy all add that offset. Clone uses the virtual New and
 * Copy, so a copy keeps its runtime type and dimensions while sharing the same array; operator +
 * and the GetAddress methods build such copies with a moved offset. The 2D and 3D classes store
 * row-major extents, with dim1D holding the innermost length, so multi-index lookups reduce to one
 * flat position.
 */
using System;

namespace GarsaVex.Navione
{
	public class CByteArray
	{
		public byte[]	Data {get{return data;}}

		protected int	Index {get{return index;}set{index = value;}}

		/// <summary>
		/// Start offset into data that every read and write adds, so views from operator + or the
		/// GetAddress methods see a shifted window.
		/// </summary>
		public int		index = 0;
		private int		dim1D = 0;
		protected byte[] data = null;

		protected CByteArray()
		{
			this.index	= 0;
		}

		protected void Init1D(int dim1)
		{
			index = 0;
			this.dim1D	=	dim1;
		}

		protected virtual CByteArray New()
		{
			return new CByteArray();
		}

		public CByteArray(int dim1)
		{
			data = new byte[dim1];
			Init1D(dim1);
		}

		public CByteArray(byte[] src)
		{
			data = src;
			Init1D(src.Length);
		}

		protected virtual int Dim
		{
			get{return dim1D;}
		}
		
		protected virtual void Copy(CByteArray src)
		{
			this.index		=	src.index;
			this.dim1D		=	src.dim1D;
			// Assigns the reference, so the clone and its source write into the same bytes.
			this.data		=	src.data;
		}

		public CByteArray Clone()
		{
			CByteArray dst = New();
			dst.Copy(this);
			return dst;
		}

		protected int Position1D(int idx1)
		{
			return index + idx1;
		}

		public byte this [int idx1]
		{
			get
			{
				return data[Position1D(idx1)];
			}
			set
			{
				data[Position1D(idx1)] = value;
			}
		}

		/// <summary>
		/// Pointer-style advance that returns a new view moved by offset and leaves arr unchanged;
		/// e.g. (a + 3)[0] reads a.data[a.index + 3].
		/// </summary>
		public static CByteArray operator + ( CByteArray arr, int offset )
		{
			CByteArray dst = arr.Clone();
			dst.index += offset;
			return dst;
		}

		public void memset(byte val, int len)
		{
			for(int i = 0; i < len; i ++)
			{
				data[index + i] = val;
			}
		}

		public void memcpy(CByteArray src, int len)
		{
			for(int i = 0; i < len; i ++)
			{
				data[index + i] = src.data[src.index + i];
			}
		}
	}

	public class CByteArray2D: CByteArray
	{
		protected int	dim2D;

		protected CByteArray2D():base()
		{
		}

		protected override CByteArray New()
		{
			return new CByteArray2D();
		}
	

		protected override void Copy(CByteArray src)
		{
			base.Copy(src);
			CByteArray2D	src2D = (CByteArray2D)src;
			this.dim2D		=	src2D.dim2D;
		}

		protected void Init2D(int dim1, int dim2)
		{
			// The innermost length goes into dim1D, so dim2 is the row stride and dim1 the row
			// count.
			Init1D(dim2);
			this.dim2D	=	dim1;
		}
		
		public CByteArray2D(int dim1, int dim2):base()
		{
			data = new byte[dim1 * dim2];
			Init2D(dim1, dim2);
		}

		public CByteArray2D(byte[] src, int dim1, int dim2):base()
		{
			data = src;
			Init2D(dim1, dim2);
		}

		protected override int Dim
		{
			get
			{
				return base.Dim * dim2D;
			}
		}
		
		/// <summary>
		/// For a 3x4 array at offset 0, [2,1] maps to 2*4 + 0 + 1 = 9.
		/// </summary>
		protected int Position2D(int idx1, int idx2)
		{
			return idx1 * base.Dim + Position1D(idx2);
		}

		public byte this [int idx1, int idx2]
		{
			get
			{
				return data[Position2D(idx1, idx2)];
			}
			set
			{
				data[Position2D(idx1, idx2)] = value;
			}
		}

		public CByteArray2D GetAddress2D(int idx1, int idx2)
		{
			CByteArray2D dst	=	(CByteArray2D)Clone();
			// Position2D already includes this view's offset, so the new view starts at that
			// element relative to the current one.
			dst.Index = Position2D(idx1, idx2);
			return dst;
		}
	}
	
	public class CByteArray3D: CByteArray2D
	{
		protected int 	dim3D;

		protected CByteArray3D():base()
		{
		}

		protected override CByteArray New()
		{
			return new CByteArray3D();
		}
	
		public CByteArray3D(int dim1, int dim2, int dim3):base()
		{
			data = new byte[dim1 * dim2 * dim3];
			Init3D(dim1, dim2, dim3);
		}
	
		protected override void Copy(CByteArray src)
		{
			base.Copy(src);
			CByteArray3D	src3D = (CByteArray3D)src;
			this.dim3D		=	src3D.dim3D;
		}

		protected void Init3D(int dim1, int dim2, int dim3)
		{
			// Shifted down so dim3 becomes the innermost stride, dim2 the middle count and dim1
			// the plane count in dim3D.
			Init2D(dim2, dim3);
			this.dim3D	=	dim1;
		}
		
		public CByteArray3D(byte[] src, int dim1, int dim2, int dim3):base()
		{
			data = src;
			Init3D(dim1, dim2, dim3);
		}

		protected override int Dim
		{
			get
			{
				return base.Dim * dim3D;
			}
		}
		
		/// <summary>
		/// Here base.Dim is the 2D plane size; for 2x3x4, [1,2,3] gives 1*12 + 2*4 + 3 = 23, the
		/// last byte.
		/// </summary>
		protected int Position3D(int idx1, int idx2, int idx3)
		{
			return idx1 * base.Dim + Position2D(idx2, idx3);
		}

		public byte this [int idx1, int idx2, int idx3]
		{
			get
			{
				return data[Position3D(idx1, idx2, idx3)];
			}
			set
			{
				data[Position3D(idx1, idx2, idx3)] = value;
			}
		}

		public CByteArray3D GetAddress3D(int idx1, int idx2, int idx3)
		{
			CByteArray3D			dst	=	(CByteArray3D)this.Clone();
			dst.Index = Position3D(idx1, idx2, idx3);
			return dst;
		}
	}
}

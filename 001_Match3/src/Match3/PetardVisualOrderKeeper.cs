/*
 * Hands out visual sort orders for petards from a pool of 100 to 115 and takes them back when
 * released. Once the pool is empty, it returns 116.
 */
using System.Collections.Generic;

namespace Match3
{
	public class PetardVisualOrderKeeper
	{
		private const int order_min = 100;
		private const int order_max = 115;
		private const int emergencyOrder = 116;

		private List<int> freeOrders;
		
		public PetardVisualOrderKeeper()
		{
			freeOrders = new List<int>();
			
			for (int i = order_min; i <= order_max; i++)
			{
				freeOrders.Add(i);
			}
		}

		public int GetFreeOrder()
		{
			if (freeOrders.Count == 0)
				return emergencyOrder;
			
			var result = freeOrders[0];
			// Freed orders are appended at the end, so reuse follows release order. For example,
			// after taking 100 and 101 and then freeing 100, the next calls yield 102 through 115
			// before 100.
			freeOrders.RemoveAt(0);
			
			return result;
		}

		public void MarkOrderAsFree(int order)
		{
			// The emergency order is never pooled, so several callers can hold it at once.
			if(order!=emergencyOrder)
				freeOrders.Add(order);
		}
	}
}

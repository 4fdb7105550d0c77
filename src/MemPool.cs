using System.Collections.Generic;

/// <summary>
/// A pool of byte blocks of one fixed size, so received data does not allocate a new buffer for
/// every packet.
/// </summary>
public class MemPool
{
    private Stack<MemBlock> freeBlocks = new Stack<MemBlock>();
    private int nBlockSize;

    /// <summary>
    /// Creates the pool with nCount free blocks of nBlockSize bytes each.
    /// </summary>
    public MemPool(int nCount, int nBlockSize)
    {
        this.nBlockSize = nBlockSize;
        for (int i = 0; i < nCount; i++)
            freeBlocks.Push(new MemBlock(this, new byte[nBlockSize], 0));
    }

    /// <summary>
    /// Takes a free block with length 0; a new one is made when none is free.
    /// </summary>
    public MemBlock getMemBlock()
    {
        MemBlock block = freeBlocks.Count > 0 ? freeBlocks.Pop() : new MemBlock(this, new byte[nBlockSize], 0);
        block.setLength(0);
        return block;
    }

    /// <summary>
    /// Gives a block back. Only blocks of the pool's size are kept; a block made around some other
    /// array is left to the garbage collector.
    /// </summary>
    public void recycleMemBlock(MemBlock block)
    {
        if (block != null && block.m_data.Length == nBlockSize)
            freeBlocks.Push(block);
    }
}

/// <summary>
/// A byte block and how many of its bytes hold data, from index 0.
/// </summary>
public class MemBlock
{
    public byte[] m_data;
    private int nLength;

    /// <summary>
    /// Wraps data (not copied) holding nLength bytes; pool is the pool the block belongs to.
    /// </summary>
    public MemBlock(MemPool pool, byte[] data, int nLength)
    {
        m_data = data;
        this.nLength = nLength;
    }

    public void setLength(int nLength)
    {
        this.nLength = nLength;
    }

    public int getLength()
    {
        return nLength;
    }
}

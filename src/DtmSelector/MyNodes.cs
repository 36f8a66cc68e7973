/*
 * Keeps a named tree of TreeNode wrappers: each instance pairs a name with a TreeNode and holds
 * child wrappers, which AddSubNode creates and which can be looked up by name or by position.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace DtmSelector
{
  public class MyNodes
  {
    string sName;
    TreeNode tnNode;
    ArrayList alNodes;
    
    public MyNodes()
    {
      sName = "";
      tnNode = null;
      alNodes = new ArrayList();
    }

    public string Name
    {
      get { return sName; }
      set { sName = value; }
    }

    public TreeNode Node
    {
      get { return tnNode; }
      set { tnNode = value; }
    }

    public int AddSubNode(TreeNode node, string name)
    {
      MyNodes tempNode = new MyNodes();
      tempNode.Name = name;
      tempNode.Node = node;
      // ArrayList.Add returns the index the new child got, so the first child returns 0.
      return alNodes.Add(tempNode);
    }

    public MyNodes GetSubNodeByName(string name)
    {
      foreach (object o in alNodes)
      {
        // Names are compared by exact string equality; with duplicate names, the first child added
        // wins.
        if (((MyNodes)o).Name == name)
        {
          return o as MyNodes;
        }
      }
      return null;
    }

    public MyNodes GetSubNodeByNr(int nr)
    {
      // An index at or past Count gives null.
      if (nr < alNodes.Count)
      {
        return alNodes[nr] as MyNodes;
      }

      return null;
    }

    public int GetSubNodeNrByName(string name)
    {
      MyNodes tempNode = GetSubNodeByName(name);
      if (tempNode != null)
      {
        return alNodes.IndexOf(tempNode);
      }
      // -1 means no child has this name.
      return -1;
    }
  }
}

.=Effect300: MeshFilter, MeshRenderer(sharedMaterials=Effect300)

Feature3D.Chamfer(1);
